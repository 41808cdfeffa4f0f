/*
 * Runs one floor of the factory. It shows or hides the floor according to its unlock state, places
 * each product the spawner emits on the line as a pooled object, and reacts when that product is
 * crushed or gets stuck. Crush handling plays whichever effects the product's details enable, then
 * grants experience and money based on the product's current power. Per-product event
 * subscriptions are added on spawn and removed on deactivation, while SpawnedProducts tracks the
 * same set of products. A coroutine polls the frenzy booster once a second for the component's
 * whole life to start and stop particles.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using GarnoNo.Splatter;
using GarnoNo.Haptic;
using UnityEngine;

public class Factory : MonoBehaviour {
	[HideInInspector]
	public List<IdleProduct> SpawnedProducts;

	[SerializeField]
	private ProductFactory productionFactory;

	[SerializeField]
	private ProductionLineMoving productionLine;

	[SerializeField]
	private MachineMoving machine;

	[SerializeField]
	private ShutterUnlockAnimation shutterAnimation;

	[SerializeField]
	private GameObject factoryContainer;

	[SerializeField]
	private Shake shake;

	[SerializeField]
	private FloorMarketHandler floorMarket;

	public int FloorNumber;

	[SerializeField]
	private FrenzyModeParticleHandler frenzyParticles;

	private FactorySettings factorySettings {
		get {
			// This is looked up again on every access, from the factory manager's current setup,
			// using this floor's index; ElementAt throws if FloorNumber is past the end.
			return MonoSingleton<FactoryManager>.Instance.FactorySetup.Factories.ElementAt(FloorNumber);
		}
	}

	public int RequiredLevel {
		get {
			return this.factorySettings.RequiredLevel;
		}
	}

	public double UnlockPrice {
		get {
			return this.factorySettings.UnlockPrice;
		}
	}

	public bool IsFactoryUnlocked {
		get {
			// Floors unlock in order: a stored value of 2 counts floors 0, 1 and 2 as unlocked.
			return IDUserDataManager.Instance.UnlockedFactories >= this.FloorNumber;
		}
	}

	private void Start() {
		this.SpawnedProducts = new List<IdleProduct>();
		// The handler is subscribed before the unlock check, so products emitted later reach
		// OnProductSpawn, which ignores them while the floor is locked.
		this.productionFactory.OnProductSpawn += this.OnProductSpawn;
		if (this.IsFactoryUnlocked) {
			this.UnlockFactory(false);
		} else {
			this.factoryContainer.SetActive(false);
		}
		this.StartCoroutine(this.FrenzyChecker());
	}

	public void UnlockFactory(bool withAnim) {
		if (withAnim) {
			this.StartCoroutine(this.UnlockAnimRoutine());
		} else {
			this.OpenFactory(false);
		}
	}

	private IEnumerator UnlockAnimRoutine() {
		// The factory opens at once while the shutter plays, and the floor market moves up 1.75
		// seconds later.
		this.shutterAnimation.StartAnimation();
		this.OpenFactory(true);
		yield return new WaitForSeconds(1.75f);
		this.floorMarket.MoveUp();
		yield break;
	}

	private void OpenFactory(bool isAnimating = false) {
		// Takes the maximum, so opening a lower floor after a higher one keeps the stored value.
		IDUserDataManager.Instance.UnlockedFactories = Mathf.Max(IDUserDataManager.Instance.UnlockedFactories, this.FloorNumber);
		if (!isAnimating) {
			// Without animation, the shutter is set straight to its end state.
			this.shutterAnimation.FinalizeAnimation();
		}

		this.factoryContainer.SetActive(true);
		// When the config unlocks all factories, no starting product is inserted here.
		if (!MonoSingleton<ABManager>.Instance.FirebaseConfigDetails.IsFactoriesUnlocked) {
			this.StartCoroutine(this.DelayedFirstProductUnlock());
		}
	}

	private IEnumerator DelayedFirstProductUnlock() {
		yield return new WaitForEndOfFrame();
		// After the end of one frame, a floor gets its first available product reset and inserted,
		// followed by a market UI refresh, only if it is above floor 0 and the manager's target
		// floor is also above 0.
		if (this.FloorNumber > 0 && MonoSingleton<FactoryManager>.Instance.TargetFloor > 0) {
			IdleProductDetails details = this.productionFactory.availableProducts.ElementAt(0);
			details.ResetLevel();
			this.InsertNewProduct(details);
			MonoSingleton<MarketManager>.Instance.UpdateMarketUI();
		}

		yield break;
	}

	private void OnProductSpawn(IdleProductDetails productToSpawn) {
		if (this.IsFactoryUnlocked) {
			int typeIdx = 0;
			// With a single sprite variant, index 0 is used. Otherwise the power index picks a
			// variant, clamped to the last one: with 3 variants, an index of 5 becomes 2.
			if (productToSpawn.Setup.ObjectDetail.SpriteDetails.Count > 1) {
				typeIdx = productToSpawn.GetTargetPowerMultiplierIndex();
			}

			if (typeIdx >= productToSpawn.Setup.ObjectDetail.SpriteDetails.Count) {
				typeIdx = productToSpawn.Setup.ObjectDetail.SpriteDetails.Count - 1;
			}

			IdleProduct poolable = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<IdleProduct>(productToSpawn.Setup.ObjectDetail.SpriteDetails[typeIdx].PoolKey);
			poolable.transform.SetParent(this.productionFactory.transform, false);
			poolable.SetIdleProductDetails(productToSpawn);
			this.SpawnedProducts.Add(poolable);
			poolable.LinePos = this.productionLine.ProductionLineTransform.position.y;
			// These three handlers are removed in ProductDeactivated, so a pooled object that is
			// reused does not keep calling into this floor.
			poolable.OnCrushed += this.ProductOnCrushed;
			poolable.OnDeactivate += this.ProductDeactivated;
			poolable.OnStucked += this.ProductOnStucked;
		}
	}

	private void ProductDeactivated(PoolableObject sender) {
		IdleProduct product = sender as IdleProduct;
		if (product != null) {
			product.OnCrushed -= this.ProductOnCrushed;
			product.OnDeactivate -= this.ProductDeactivated;
			product.OnStucked -= this.ProductOnStucked;
			this.SpawnedProducts.Remove(product);
		}
	}

	private void ProductOnStucked(IdleProduct product) {
		// This count goes up once per stuck report and down once per crush in ProductOnCrushed.
		this.productionLine.LineStuckCount++;
	}

	private void ProductOnCrushed(IdleProduct product) {
		// Haptics play only for crushes on the floor the manager is targeting.
		if (MonoSingleton<FactoryManager>.Instance.ActiveFactory == this) {
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		}

		this.productionLine.LineStuckCount--;
		IdleProductDetails productDetails = product.GetProductDetails();
		ProductDetail productDetail = product.ProductDetail;
		Vector3 productPosition = product.transform.position;
		// Effects are placed at the product's x but at the line's height, with z set to 0.
		Vector3 effectPosition = new Vector3(productPosition.x, this.productionLine.ProductionLineTransform.position.y, 0f);
		if (productDetail.HasParticles) {
			this.ParticleEffect(productDetail.Particle, productPosition);
		}

		if (productDetail.HasSplashEffect) {
			this.SplashEffect(product.GetLastSelectedSprite(), effectPosition, productPosition);
		}

		if (productDetail.HasCrushedItem) {
			this.productionLine.CrushEffect(product.GetLastSelectedSprite().CrushedImage, effectPosition);
		}

		if (productDetail.HasExplosion) {
			this.Explosion(effectPosition);
		}

		// Experience is 30% of current power, doubled while the LevelFaster booster is active:
		// power 100 gives 30, or 60 when boosted. Money receives the full power.
		double expGain = productDetails.GetCurrentPower() * 0.3;
		expGain *= MonoSingleton<MarketManager>.Instance.IsBoosterActive(BoosterType.LevelFaster) ? 2.0 : 1.0;
		IDUserDataManager.Instance.AddUserExp(expGain);
		MonoSingleton<MoneyManager>.Instance.AddMoney(productDetails.GetCurrentPower(), product.transform.position.y);
	}

	public void UpgradeMachineSize() {
		machine.UpdateMachineSize();
	}

	private void Explosion(Vector3 position) {
		foreach (IdleProduct idleProduct in 
			from o in this.SpawnedProducts
			where o.CanMove
		 	select o) {
			// Only products that can move are pushed, with force 60000 within radius 15, and the
			// shake then runs for 0.25 seconds.
			idleProduct.GetComponent<Rigidbody2D>().AddExplosionForce(60000f, position, 15f);
		}
		this.shake.shakeDuration = 0.25f;
	}

	protected virtual void ParticleEffect(CrushObject particle, Vector3 position) {
		ParticleManager.CrushParticleAt(position + Vector3.up * 0.5f, particle);
	}

	protected virtual void SplashEffect(SpriteDetail spriteDetail, Vector3 effectPosition, Vector3 productPosition) {
		Vector3 start = effectPosition;
		Color randomColor = spriteDetail.GetRandomColor();
		ParticleManager.SplashParticleAt(start, randomColor);
		// The splatter lands at the effect's x on the machine's splash height, parented to that
		// transform, in the same random colour as the particles.
		MonoSingleton<SplatterSystem>.Instance.LeaveSplatter(new Vector3(start.x, this.machine.MachineSplashTransform.position.y, 0f), randomColor, this.machine.MachineSplashTransform);
		this.productionLine.LeaveSplashOnProductLine(spriteDetail, effectPosition);
	}

	public void InsertNewProduct(IdleProductDetails spawnDetails) {
		this.productionFactory.InsertNewProduct(spawnDetails);
	}

	public void OnUnlockButtonClick() {
		this.UnlockFactory(true);
	}

	public MachineMoving GetMachine() {
		return this.machine;
	}

	private IEnumerator FrenzyChecker() {
		bool isFrenzyActive = false;
		while (true) {
			// The check is edge-triggered: start and end each fire once per change, which can be
			// noticed up to a second late.
			if (!isFrenzyActive && MonoSingleton<MarketManager>.Instance.IsBoosterActive(BoosterType.MachineFrenzy)) {
				isFrenzyActive = true;
				this.OnFrenzyStart();
			}

			if (isFrenzyActive && !MonoSingleton<MarketManager>.Instance.IsBoosterActive(BoosterType.MachineFrenzy)) {
				isFrenzyActive = false;
				this.OnFrenzyEnd();
			}

			yield return new WaitForSeconds(1f);
		}
	}

	public void OnFrenzyStart() {
		// Particles change only while their object is active in the hierarchy; a change that
		// happens while the object is hidden is not replayed later.
		if (this.frenzyParticles.gameObject.activeInHierarchy) {
			this.frenzyParticles.StartParticles();
		}
	}

	public void OnFrenzyEnd() {
		if (this.frenzyParticles.gameObject.activeInHierarchy) {
			this.frenzyParticles.StopParticles();
		}
	}
}
