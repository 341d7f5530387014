// Namespaces the scripts name in `using` lines; in the Unity project they hold other code that nothing here uses.
namespace AssemblyCSharp { }
namespace Assets.Script.Common { }
