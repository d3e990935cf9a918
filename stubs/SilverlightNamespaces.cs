// Stand-in for two namespaces of the Silverlight runtime, System.Windows.Ink and
// System.Windows.Media.Animation, which src/Helper.cs names in its usings and does not use.
// Only the test project compiles this file; the Silverlight build uses the real runtime.
namespace System.Windows.Ink
{
}

namespace System.Windows.Media.Animation
{
}
