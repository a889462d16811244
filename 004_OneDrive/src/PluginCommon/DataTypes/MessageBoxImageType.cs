namespace PluginCommon.DataTypes
{
    /// <summary>
    /// The icon a plug-in message box shows.
    /// </summary>
    public enum MessageBoxImageType
    {
        Exclamation,
        Error
    }
}
