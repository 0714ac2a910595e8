/// <summary>
/// Holds the base name of the WebSchedule string resources.
/// </summary>
internal class AssemblyRef
{
    public AssemblyRef()
    {
    }
    public const string BaseResourceName = "Infragistics.WebUI.WebSchedule.strings";
}
