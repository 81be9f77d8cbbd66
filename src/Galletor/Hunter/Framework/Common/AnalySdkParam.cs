/// <summary>
/// Extra fields of an analytics event, sent by name with their value.
/// </summary>
public enum AnalySdkParam
{
    VIPSenceID,
}
