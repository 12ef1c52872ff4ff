namespace Borbolata_2._0.Model
{
    /// <summary>
    /// Operating mode of the controller; Borboleta is the default.
    /// </summary>
    public enum Modo
    {
        Borboleta
    }
}
