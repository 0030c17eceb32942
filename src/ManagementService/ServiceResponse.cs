namespace ManagementService
{
    /// <summary>
    /// The result of a management call; Content holds what the call read.
    /// </summary>
    public class ServiceResponse
    {
        public object Content { get; set; }
    }
}
