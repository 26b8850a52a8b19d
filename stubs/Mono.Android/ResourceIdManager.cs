// Stand-in for Mono.Android's Android.Runtime.ResourceIdManager, which the head's Resource.Designer.cs calls:
// there are no library resource ids to update off a device.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
