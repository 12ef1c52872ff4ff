namespace Borbolata_2._0.Model
{
    /// <summary>
    /// How idle speed is controlled; RPMHabilitado is the default.
    /// </summary>
    public enum ModoControleMarchaLenta
    {
        RPMHabilitado
    }
}
