// Stand-in for ESS.WebAssembly.Utilities.Scripts: one script the tracker adds to the page.
namespace ESS.WebAssembly.Utilities.Scripts.Models;

public class ScriptModel
{
    public string Location { get; set; } = "";
    public ScriptTypeModel ScriptTypeModel { get; set; }
    public string Script { get; set; } = "";
}
