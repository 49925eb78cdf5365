namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// A port as VAS64RFMSettingPage's port collections hold it (nothing fills them).
    /// </summary>
    public interface IPort
    {
    }
}
