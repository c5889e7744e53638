/*
 * Generic envelope for API replies: a numeric code, a list of errors, session and request ids, and
 * a Result whose type the caller picks. The constraint limits T to subclasses of the empty
 * NavigaApiResponseResult, which the authentication, digital-access and forgot-password responses
 * derive from. Each error carries a message, a code, a source and a type made of an id and code.
 */
using System.Collections.Generic;

namespace SelraRa.Models.Subscriptions.Naviga
{
    public class NavigaApiResponse<T>
        where T : NavigaApiResponseResult
    {
        public int Code { get; set; }

        public List<NavigaApiResponseError> Errors { get; set; }

        public T Result { get; set; }

        public string SessionId { get; set; }

        public string RequestId { get; set; }
    }

    public class NavigaApiResponseError
    {
        public string Message { get; set; }

        public string Code { get; set; }

        public NavigaApiResponseErrorType Type { get; set; }

        public string ErrorSource { get; set; }
    }

    public class NavigaApiResponseErrorType
    {
        public int Id { get; set; }

        public string Code { get; set; }
    }

    public class NavigaApiResponseResult
    {
    }
}
