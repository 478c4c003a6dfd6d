// This is a additional hitbox for when a level needs a second colliderbox or a larger one. Will follow the parent.

public class AdditionalHitbox : Hurtable
{		
	protected Hurtable parent;

	public AdditionalHitbox (Main inMain, Hurtable inParent = null)
	{
		// inParent defaults to null but is read at once, so a parent must always be given.
		SetGeneralVars(inMain, (int)inParent.x, (int)inParent.y);
		parent = inParent;
		keepActive = true;
		os.ActivateObject(this);
	}

	public override bool FrameEvent ()
	{
		// Copying the parent's position every frame before the shot check keeps the hitbox on its
		// owner.
		x = parent.x;
		y = parent.y;

		if (canBeHurt) {
			CheckShot();
		}
		return base.FrameEvent();
	}
}
