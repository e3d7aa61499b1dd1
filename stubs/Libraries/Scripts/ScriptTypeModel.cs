// Stand-in for ESS.WebAssembly.Utilities.Scripts: the kinds of script the tracker knows.
namespace ESS.WebAssembly.Utilities.Scripts.Models;

public enum ScriptTypeModel
{
    GoogleTagManager,
    GoogleAnalytics
}
