// Stand-in for TELVILIO.WebAssembly.Utilities.Analytics: one analytics account to report to.
namespace TELVILIO.WebAssembly.Utilities.Analytics.Models;

public class AnalyticModel
{
    public string? AnalyticId { get; set; }
    public AnalyticTypeModel AnalyticTypeModel { get; set; }
}
