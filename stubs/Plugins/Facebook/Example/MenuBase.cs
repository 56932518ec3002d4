// Stand-in for the Facebook SDK for Unity's example scaffolding (not rebuilt here): a menu and its result display.
namespace Facebook.Unity.Example
{
	public abstract class MenuBase : ConsoleBase
	{
		protected abstract void GetGui();

		void OnGUI()
		{
			GetGui();
		}

		protected void HandleResult(IResult result)
		{
			if (result == null)
				Status = "Null response";
			else if (!string.IsNullOrEmpty(result.Error))
				Status = "Error: " + result.Error;
			else if (result.Cancelled)
				Status = "Cancelled";
			else
				Status = "Success: " + result.RawResult;
			LogView.AddLog(Status);
		}
	}
}
