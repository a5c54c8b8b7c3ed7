using System.Collections.Generic;

namespace tutorial
{
	/// <summary>
	/// Keeps which tutorials are running and finished and the buttons their steps may point at.
	/// No step scripts are loaded, so a running tutorial has no step to show: events and clicks reach
	/// no step and a tutorial's operation counts as finished at once.
	/// </summary>
	public class TutorialManager : Singleton<TutorialManager>
	{
		private List<int> _running = new List<int>();
		private HashSet<int> _finished = new HashSet<int>();
		private Dictionary<string, UIEventListener> _buttons = new Dictionary<string, UIEventListener>();

		public void Init(int tutorialID)
		{
			if (!_running.Contains(tutorialID) && !_finished.Contains(tutorialID))
			{
				_running.Add(tutorialID);
			}
		}

		public int GetTutorialCount()
		{
			return _running.Count;
		}

		public bool IsTutorialFinished(int tutorialID)
		{
			return _finished.Contains(tutorialID);
		}

		/// <summary>
		/// True when the tutorial has no step left to show.
		/// </summary>
		public bool IsTutorialFinishOp(int tutorialID)
		{
			return true;
		}

		public void FinishTutorial(int tutorialID)
		{
			_running.Remove(tutorialID);
			_finished.Add(tutorialID);
		}

		public void ClearTutorialData(int tutorialID)
		{
			_running.Remove(tutorialID);
		}

		public void RegistUIButton(UIEventListener listener, string name)
		{
			_buttons[name] = listener;
		}

		public void SendEvent(EventBase e)
		{
			Logger.LogMsg("tutorial event " + e.Type + ", running " + _running.Count);
		}

		public void OnAnyClick()
		{
			// 没有正在显示的引导步骤等待点击
		}

		public void Clear()
		{
			_running.Clear();
			_finished.Clear();
			_buttons.Clear();
		}
	}
}
