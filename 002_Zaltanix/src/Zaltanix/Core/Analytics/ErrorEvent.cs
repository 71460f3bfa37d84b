namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// An error reported to analytics: a message, its severity and free detail (the call's
    /// parameters as JSON, for a call error).
    /// </summary>
    public class ErrorEvent
    {
        public enum ESeverity
        {
            Info,
            Warning,
            Error
        }

        public string Message { get; private set; }
        public ESeverity Severity { get; private set; }
        public string Detail { get; private set; }

        public ErrorEvent(string message, ESeverity severity, string detail)
        {
            Message = message;
            Severity = severity;
            Detail = detail;
        }

        public override string ToString()
        {
            return Severity + " " + Message + " " + Detail;
        }
    }
}
