namespace Borbolata_2._0.Model
{
    /// <summary>
    /// Actuation force of the throttle motor.
    /// </summary>
    public enum ForcaAtuacao
    {
        Media
    }
}
