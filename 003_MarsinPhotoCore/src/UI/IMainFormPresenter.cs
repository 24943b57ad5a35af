/*
 * A presenter is handed the main window through SetMainForm rather than through its constructor.
 */
namespace Mars.inPhoto.Core.UI
{
	public interface IMainFormPresenter
	{
		void SetMainForm(IMainForm form);
	}
}
