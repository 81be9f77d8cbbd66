/// <summary>
/// The JinQi channel on iOS: the SDK signs the player in (its answer reaches
/// LanvavoSdkImpl.SDKLoginSuccess through LanvavoSdkContains) and the purchase goes through the
/// App Store as in the plain iOS build.
/// </summary>
public class LanvavoSdk_IOS_JINQI : LanvavoSdk_IOS_Default
{
}
