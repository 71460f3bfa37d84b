// Stand-in for Zenject: the non-generic base of the IFactory interfaces declared in ZenjectInterfaces.cs.
namespace Zenject
{
    public interface IFactory
    {
    }
}
