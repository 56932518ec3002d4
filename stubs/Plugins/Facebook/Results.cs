// Stand-in for the Facebook SDK for Unity (not rebuilt here): the results its callbacks receive.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IGraphResult : IResult { }

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	public interface IShareResult : IResult { }

	public interface IAccessTokenRefreshResult : IResult { }

	public interface IAppLinkResult : IResult { }

	public interface IPayResult : IResult { }

	// One plain result for every call: an answer dictionary, an error or a cancel.
	internal class FacebookResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult,
		IAccessTokenRefreshResult, IAppLinkResult, IPayResult
	{
		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }
		public string RequestID { get; private set; }
		public IEnumerable<string> To { get; private set; }

		FacebookResult(IDictionary<string, object> answer)
		{
			ResultDictionary = answer;
			RawResult = JsonConvert.SerializeObject(answer);
		}

		public static FacebookResult Success(IDictionary<string, object> answer)
		{
			return new FacebookResult(answer);
		}

		public static FacebookResult Request(string requestId, List<string> to)
		{
			var result = new FacebookResult(new Dictionary<string, object> { { "request", requestId }, { "to", to } });
			result.RequestID = requestId;
			result.To = to;
			return result;
		}

		public static FacebookResult Failure(string error)
		{
			return new FacebookResult(new Dictionary<string, object> { { "error", error } }) { Error = error };
		}

		public static FacebookResult Cancel()
		{
			return new FacebookResult(new Dictionary<string, object> { { "cancelled", true } }) { Cancelled = true };
		}

		public override string ToString()
		{
			return RawResult;
		}
	}
}
