// Stand-in for namespaces the scripts name in usings but take nothing from: UnityEngine.Assertions, UnityEngine.Animations, Dispatch, Vexe.Runtime.Extensions.
namespace UnityEngine.Assertions
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.Animations
{
    internal static class Placeholder
    {
    }
}

namespace Dispatch
{
    internal static class Placeholder
    {
    }
}

namespace Vexe.Runtime.Extensions
{
    internal static class Placeholder
    {
    }
}
