// Stand-in for ESS.Server.Core's validation error body; the client reads nothing from it.
namespace ESS.Server.Core.Responses;

public class ValidationResponseModel
{
}
