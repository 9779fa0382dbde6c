/// <summary>
/// Attach hook receiving a DialogBase, paired with a detach hook taking nothing.
/// </summary>
public interface IGuideObject
{
	void OnAttach(DialogBase dialog);

	void OnDetach();
}
