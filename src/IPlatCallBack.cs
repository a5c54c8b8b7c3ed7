/// <summary>
/// Answers of the platform SDK that a platform object takes.
/// </summary>
interface IPlatCallBack
{
	void PayCallBack(string payResult);

	void QuitCallBack();

	void ResumeCallBack();

	void SwitchCallBack(string switchResult);
}
