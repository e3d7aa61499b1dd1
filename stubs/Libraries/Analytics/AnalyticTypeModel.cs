// Stand-in for TELVILIO.WebAssembly.Utilities.Analytics: the analytics services it reports to.
namespace TELVILIO.WebAssembly.Utilities.Analytics.Models;

public enum AnalyticTypeModel
{
    GTM,
    GA,
    Facebook
}
