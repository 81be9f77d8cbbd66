// Stands in for the QuickSDK Unity plugin's extra-feature codes (quicksdk.FuncType); no feature is supported here.
namespace quicksdk
{
    public enum FuncType
    {
    }
}
