namespace Sage.PL.Manufacturing.Integration.Utils.Result
{
    /// <summary>
    /// Outcome of opening the trading application; callers test for <see cref="Error"/>.
    /// </summary>
    public abstract class IntegrationResult
    {
        protected IntegrationResult(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    /// <summary>
    /// The trading application is running and logged on to the firm.
    /// </summary>
    public class Success : IntegrationResult
    {
        public Success(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The trading application could not be opened or logged on; <see cref="IntegrationResult.Message"/> says why.
    /// </summary>
    public class Error : IntegrationResult
    {
        public Error(string message) : base(message)
        {
        }
    }
}
