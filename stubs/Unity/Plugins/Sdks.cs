// Stand-in for the DataEye analytics SDK (no-ops) and the SDK namespaces the game imports without using anything from them
// (a namespace reaches another assembly only through a type in it, hence the internal placeholders).
public static class DCAgent
{
    public static void onResume() { }
    public static void onPause() { }
}

public static class DCAccount
{
    public static void login(string accountId) { }
    public static void setLevel(int level) { }
}

namespace TencentYouxixiUnitySdk { class Placeholder { } }
namespace UnityCallInterface { class Placeholder { } }
namespace com.youxi.message { class Placeholder { } }
namespace Fabric { class Placeholder { } }
