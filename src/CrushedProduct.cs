/*
 * Moves a pooled crushed-product sprite along the line on each physics step and deactivates it
 * once it passes the line's end.
 */
using GarnoNo;

public class CrushedProduct : PoolableObject {
	public CrushedProduct() {
	}

	public override void CleanUp() {
	}

	public override void Init() {
	}

	public void FixedStep(float lineSpeed) {
		// At lineSpeed 2 and fixedDeltaTime 0.02, x grows by 0.04 per step; past local x 11.5 the
		// object deactivates.
		var xPos = this.transform.localPosition.x + UnityEngine.Time.fixedDeltaTime * lineSpeed;
		this.transform.localPosition = new UnityEngine.Vector3(xPos, this.transform.localPosition.y, this.transform.localPosition.z);
			
		if (this.transform.localPosition.x > 11.5f) {
			this.Deactivate();
		}
	}

	public void SetUp(UnityEngine.Sprite sprite) {
		// Scale and rotation are reset so that a reused object does not keep an earlier use's
		// transform.
		this.spriteRenderer.sprite = sprite;
		this.transform.localScale = UnityEngine.Vector3.one;
		this.transform.localEulerAngles = UnityEngine.Vector3.zero;
	}
}
