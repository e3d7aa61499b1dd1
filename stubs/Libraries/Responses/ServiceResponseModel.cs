// Stand-in for ESS.Server.Core's response wrapper: the shape every API answer comes in.
namespace ESS.Server.Core.Responses;

public class ServiceResponseModel<T>
{
    public T? Data { get; set; }
    public bool Success { get; set; }
    public string? Message { get; set; }
}
