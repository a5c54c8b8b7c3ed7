/*
 * Init takes a TutorialItemConfig and an EventBase and returns bool; Show and DeInit take no
 * arguments.
 */
namespace tutorial
{
	public interface IDisplay
	{
		void DeInit();

		bool Init(TutorialItemConfig conf, EventBase e);

		void Show();
	}
}
