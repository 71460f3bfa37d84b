using Zenject;

namespace zaltanix.corebase
{
    /// <summary>
    /// Makes the player's chest models through the container.
    /// </summary>
    public class ChestFactory : Factory<ChestModel>
    {
    }
}
