/// <summary>
/// The tab of an object's parameters.
/// </summary>
internal class ParametersTabUI : TabUI
{
    private string _objectName;

    public string ObjectName
    {
        set
        {
            _objectName = value;
            NeedUpdate = true;
        }
    }
}
