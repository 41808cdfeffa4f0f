/*
 * Owns the list of floors and moves the camera between them. Awake trims the serialized floors to
 * the product count and activates them, and Start unlocks all of them when the config says so.
 * Each frame, flicks step TargetFloor, a touch taps the active floor's machine, and HandleMovement
 * eases the camera from where it was to the target floor over moveAnimTime.
 */
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;
using UnityEngine.Events;

public class FactoryManager : MonoSingleton<FactoryManager> {
	[SerializeField]
	private List<Factory> factories;

	[SerializeField]
	private float moveAnimTime = 1f;

	private float moveTimer;

	private Vector3 startPosition;

	private bool isMoving;

	public UnityAction<int> OnFloorChange;

	[SerializeField]
	private Transform cameraTransform;

	[SerializeField]
	private FloorMarketHandler floorMarket;

	public int TargetFloor {
		get;
		private set;
	}

	public Factory ActiveFactory {
		get {
			return this.factories[this.TargetFloor];
		}
	}

	public FactorySetup FactorySetup {
		get {
			return MonoSingleton<ABManager>.Instance.GetFactorySetup();
		}
	}

	public int NumberOfFloors {
		get {
			return this.factories.Count;
		}
	}

	private void Awake() {
		// Take keeps the first N floors, where N is the size of the product list; if there are
		// more products than floors, all floors are kept.
		this.factories = this.factories.Take(MonoSingleton<ABManager>.Instance.GetProductList().Count).ToList();
		foreach (Factory factory in this.factories) {
			factory.gameObject.SetActive(true);
		}
	}

	private void Start() {
		if (MonoSingleton<ABManager>.Instance.FirebaseConfigDetails.IsFactoriesUnlocked) {
			foreach (Factory factory in this.factories) {
				factory.UnlockFactory(false);
			}
		}
	}

	/// <summary>
	/// floor must be a valid index into factories, because ActiveFactory indexes with it. Setting
	/// the floor that is already targeted does nothing.
	/// </summary>
	public void SetFloor(int floor) {
		if (this.TargetFloor != floor) {
			this.TargetFloor = floor;
			this.StartMoving();
		}
	}

	private void ChangeFloor(int dir) {
		this.TargetFloor += dir;
		// Clamping at either end skips StartMoving: an up flick on floor 0 leaves TargetFloor at 0
		// with no movement.
		if (this.TargetFloor < 0) {
			this.TargetFloor = 0;
		} else if (this.TargetFloor >= this.factories.Count) {
			this.TargetFloor = this.factories.Count - 1;
		} else {
			this.StartMoving();
		}
	}

	private void Update() {
		if (InputManager.UpFlick) {
			this.ChangeFloor(-1);
		}

		if (InputManager.DownFlick) {
			this.ChangeFloor(1);
		}

		if (InputManager.ScreenTouchDown) {
			this.ActiveFactory.GetMachine().TapOnMachine();
		}

		this.HandleMovement();
	}

	private void StartMoving() {
		if (this.OnFloorChange != null) {
			this.OnFloorChange(this.TargetFloor);
		}

		if (this.ActiveFactory.IsFactoryUnlocked) {
			this.floorMarket.MoveUp();
		} else {
			this.floorMarket.MoveDown();
		}

		// Each move restarts from the camera's current position, so retargeting during a move
		// continues from wherever the camera is.
		this.startPosition = this.cameraTransform.position;
		this.isMoving = true;
		this.moveTimer = 0f;
	}

	private void HandleMovement() {
		if (this.isMoving) {
			this.moveTimer += TimeManager.DeltaTime;
			// progress exceeds 1 on the final frame, and Ease may overshoot, so the position is
			// snapped to the exact target once the timer reaches moveAnimTime.
			float progress = this.moveTimer / this.moveAnimTime;
			float easedProgress = Ease.EaseOutSine(0f, 1f, progress);
			// With moveAnimTime 1, after 0.5 seconds progress is 0.5 and the camera sits at the
			// eased fraction of the way between start and target.
			this.cameraTransform.position = Vector3.Lerp(this.startPosition, this.ActiveFactory.transform.position, easedProgress);
			if (this.moveTimer >= this.moveAnimTime) {
				this.moveTimer = 0f;
				this.isMoving = false;
				this.cameraTransform.position = this.ActiveFactory.transform.position;
			}
		}
	}
}
