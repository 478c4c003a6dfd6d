/// <summary>
/// Full cover spot at (x, y), on the floor under a level's cover tiles: while active it is a
/// hide position (type 3) that players slide into and enemies hide at.
/// </summary>
public class Cover : GeneralObject {
	private int[] hidePosition;
	private bool isOn;

	public Cover(Main inMain, int inX, int inY) {
		SetGeneralVars(inMain, inX, inY);
		hidePosition = new int[] {inX, inY, 3};
		SetMargins(16, 48);
	}

	public override void ActivateObject() {
		if (isOn) return;
		isOn = true;
		os.AddHidePosition(hidePosition);
	}

	public override void InactivateObject() {
		if (!isOn) return;
		isOn = false;
		os.RemoveHidePosition(hidePosition);
	}

	public override void Kill() {
		InactivateObject();
		keepInactive = false;
		isOK = false;
	}
}
