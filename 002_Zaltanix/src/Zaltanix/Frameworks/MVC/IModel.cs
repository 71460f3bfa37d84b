namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// Data a view shows, known by its id.
    /// </summary>
    public interface IModel
    {
        string Id { get; set; }
    }
}
