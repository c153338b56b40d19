using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common;
using Quarotor.Common.Audio;
using Quarotor.Foundation;
#if UNITY_EDITOR
using UnityEditor;
#endif

//戦闘シーンでのユニット(自機、敵含む)
public class CombatUnitObj : MonoBehaviour
{
	private const float IgnoredLifeGap = 0.1f;			//ライフゲージ更新処理中に処理を無視する判定用の値(許容誤差)

	public IntVector2 startCoordinate = IntVector2.zero;				//配置マップでの配置位置
	public IntVector2 hexChipCoordinate = IntVector2.zero;				//エリア上で上にのっているヘックスチップの座標

	[SerializeField]
	private UnitCommonParams commonParams;
	private Quarotor.Common.Audio.SoundManager soundManager;			//サウンドマネージャーへの参照 
	private AppData appData;											//AppDataへの参照
	private CombatManager refCombatManager;								//CombatManagerへの参照
	private CombatManager combatManager {
		get {
			if (refCombatManager == null)
				refCombatManager = transform.GetComponentInParent<CombatManager>();
			return refCombatManager;
		}
	}

	private const float WaitDestoryTime = 1.0f;							//爆破アニメーション終了後の待機時間
	private const float FlipDegree = 180f;								//反転に必要な回転度

	[SerializeField]
	private Color stateEndColor = Color.gray;							//ターン終了時のユニットの色
	[SerializeField]
	private float shakeMoveLength = .2f;								//攻撃を受けた時のシェイクアニメで移動する距離

	private SpriteRenderer sdImage;
	public SpriteRenderer ImageSD {
		get {
			//一々取得していると処理が多いからキャッシュしておく
			if (sdImage == null)
				sdImage = transform.FindChild("imgSD").GetComponent<SpriteRenderer>();
			return sdImage;
		}
	}

	[SerializeField]private CombatUnitData unitData;
	public CombatUnitData Data{ get{ return unitData; } }							// ユニットデータ

	public HexChipObject rideChip;													//そのユニットが上にいるヘックスチップ
	public bool isSelect{ get; set; }												//プレイヤーターンの時のユニット選択状態
	public Position position;

	public enum AttackedDirection
	{
		None,			//向きなし(前後動)
		Left,			//左から攻撃された
		Right,			//右から攻撃された
	}

	public enum Position
	{
		Player,
		Enemy,
	}

	private UnitWeapon[] equipWeapons;									//ユニットが装備している武器
	public UnitWeapon[] EquipWeapons{ get { return equipWeapons; } }
	private Transform lifeGauge;
	private int refCurrentLife;											//更新したライフポイントをこのユニット内で保持しておくクラス変数(Charaのデータ自体はすぐに増減させるのでそれに引っ張られなくさせるため)
	public Transform TransLifeGauge{ get{ return lifeGauge; } }
	private SpriteRenderer gaugeSprite;
	private Vector3 refGaugeScale;
	private Vector3 refGaugePosition;
	private TargetMarker targetMarker;
	private GameObject raidBossCoreChipMarker;

	private List<CombatUnitObj> releasableUnitList = new List<CombatUnitObj> ();	//解放することのできる隣接した味方ユニットのリスト
	public List<CombatUnitObj> ReleasableUnitList{ get { return releasableUnitList; } }
	private List<CombatUnitObj> capturebleUnitList = new List<CombatUnitObj> ();	//回収することのできる隣接した味方ユニットのリスト
	public List<CombatUnitObj> CapturebleUnitList{ get { return capturebleUnitList; } }

	private UnitBanner linkBanner;								//ユニットの状態を表示するバナー
	public UnitBanner LinkBanner{ get { return linkBanner; } }

	public AIBase unitAI;										//ユニットのAI
	public AIBase UnitAI{ get { return unitAI; } }

	public bool LeaderFlag{ get; set; }							//分隊長設定.
	private SpriteRenderer imgLeaderIcon;
	public SpriteRenderer ImageLeaderIcon{ get { return imgLeaderIcon; } }

	private int ammoDegree;																	//名目上、弾薬消費致命度合い
	public int AmmoDegree{ get { return ammoDegree; } }

	private UnitWeapon lastUseWeapon;														//最後に使用した武器
	public UnitWeapon LastUseWeapon{get{ return lastUseWeapon; } set{ lastUseWeapon = value; }}

	private int orderOfTurnPriority;														//攻撃順(早い数値のほうが攻撃順が早くなる)
	public int OrderOfTurnPriority{get{ return orderOfTurnPriority; }}

	[SerializeField]
	private CombatAnimCurves animCurvesParam;												//戦闘時のアニメーションカーブのパラメータ

	//シェイクアニメーション
	private bool isShake;
	private float shakeStartTime;
	private float shakeDirection;
	private SDDamageText damageText;

	private Transform oneShotEffectRoot;
	private Transform OneShotEffectRoot{
		get{
			if (oneShotEffectRoot == null)
				oneShotEffectRoot = transform.FindChild ("OneShotEffectRoot");
			return oneShotEffectRoot;
		}
	}
	private DamageParticle[] damageParticles;
	private Transform smokeEffTransForm;
	private ParticleSystem currentSmokeParticle;
	private Transform headquaterBackEffRoot;

	//一度きりのパーティクルに再生を委ねる時
	private ParticleLifeTimeControll oneShotParticle;


	//---反転---
	public bool IsFlip{ get { return isFlip; } }
	private bool isFlip;
	private float flipStartTime;
	[SerializeField]
	private float flipTime = 0.2f;	//反転の動作にかかる時間

	//---攻撃時の前後移動アニメ---
	private float attackShiftTime;
	private float attckAnimStartTime;
	private AnimationCurve attackShiftCurve;
	private float attackShiftLength;
	private bool isShiftMoving;

	//---破壊アニメ---
	private float destroyAnimTimeCount;

	//---反転アニメの終了---
	private bool IsAutoFlipEnd;

	private float defaultEuler;
	private float shotStartTime;//射撃開始時間.

	//---演出用---
	private Vector3 beforeEffScale;
	private bool isBlink;
	private bool isBlur;
	private bool isFadeOut;
	private float waitTimeRaidBossEffect;
	private bool isAppearRaidBoss;
	private Vector3 raidBossInitImageSDPos;

	//ユニットデータをセットする
	public void SetUnitData(CombatUnitData data)
	{
		//キャッシュ
		appData = SingletonMonoBehaviour<AppData>.Instance;
		soundManager = SingletonMonoBehaviour<SoundManager>.Instance;

		//ユニットのデータをセット
		unitData = data;

		//攻撃順を判定
		orderOfTurnPriority = UnitDef.GetOrderOfTurnPriority(unitData);

		lifeGauge = transform.FindChild("LifeGauge");
		gaugeSprite = lifeGauge.FindChild ("inSide").GetComponent<SpriteRenderer> ();
		refGaugeScale = gaugeSprite.transform.localScale;
		refGaugePosition = gaugeSprite.transform.localPosition; //座標の調整に使う
		refCurrentLife = data.maxHp;	//とりあえずスタート時の状態で初期化して始まる

		//数値エフェクトを取得
		damageText = transform.FindChild("DamageTextRoot").FindChild("DamageText").GetComponent<SDDamageText>();

		if(unitData.unitType != UnitDef.UnitType.Headquarters)
			AddUnitAI();		//ユニットAIを付与してやる

		//ユニット操作ではないものには武器はいらない
		if (unitData.unitType != UnitDef.UnitType.Headquarters) {
			equipWeapons = new UnitWeapon[Data.weapons.Count];
			Transform effectRoot = ImageSD.transform.FindChild ("ShotEffectRoot");
			for (int i = 0; i < equipWeapons.Length; i++) {
				equipWeapons [i] = gameObject.AddComponent<UnitWeapon> ();
				equipWeapons [i].Init (Data.weapons [i]);
				equipWeapons [i].MakeShotEffect (effectRoot);
			}
		}

		targetMarker = transform.FindChild ("TargetMarker").GetComponent<TargetMarker> ();
		headquaterBackEffRoot = transform.FindChild ("HeadquaterEffectRoot");

		//SDとフォーカスの設定
		switch (appData.combatGameData.combatType) {
		case CombatDef.CombatMode.maneuver:
		case CombatDef.CombatMode.pvp:
		case CombatDef.CombatMode.raid:
			ImageSD.sprite = CombatResourceManager.Instance.GetManeuverSDSprite(this);//SDセット
			break;
		default:
			ImageSD.sprite = CombatResourceManager.Instance.GetSDSprite(this);//SDセット
			break;
		}

		//本部以外はSDを小さくする
		if (unitData.unitType != UnitDef.UnitType.Headquarters) {
			ImageSD.transform.localScale *= 0.4f;

			Destroy (headquaterBackEffRoot.gameObject);//エフェクトは不要

			//敵SD縁取りを生成してやる
			if (position == Position.Enemy) {
				enemySelectFocus = Instantiate(Resources.Load<GameObject>("Prefabs/CombatView/Focus/EnemySDFocusCircle"));
				enemySelectFocus.transform.SetParent(ImageSD.transform);
				enemySelectFocus.transform.localPosition = Vector3.zero;
				enemySelectFocus.gameObject.SetActive(false);
			}
		} else {
			ImageSD.transform.localScale *= 0.3f;
			Vector3 pos = ImageSD.transform.localPosition;
			pos.y -= IgnoredLifeGap;
			ImageSD.transform.localPosition = pos;

			SetLifeGaugeColor ();//色を内部で判別してセットしてる

			//背景エフェクトを生成
			//レイド時はいったんつけない
			if (appData.combatGameData.raid_trg != 1 || position != Position.Enemy) {
				string effectPath = string.Empty;
				switch (appData.combatGameData.combatType) {
				case CombatDef.CombatMode.raid:
					effectPath = "Prefabs/CombatView/Effect/SD/PlayerHeadquarterBackParticle";
					break;
				case CombatDef.CombatMode.maneuver:
				case CombatDef.CombatMode.pvp:
					effectPath = "Prefabs/CombatView/Effect/SD/PlayerHeadquarterBackParticle";
					break;
				default:
					effectPath = (position == Position.Player) ? "Prefabs/CombatView/Effect/SD/PlayerHeadquarterBackParticle" : "Prefabs/CombatView/Effect/SD/EnemyHeadquarterBackParticle";
					break;
				}
				GameObject backEffect = Instantiate(Resources.Load<GameObject>(effectPath));//エフェクト
				backEffect.transform.SetParent(headquaterBackEffRoot);
				backEffect.transform.localScale = Vector3.one;
				backEffect.transform.localPosition = Vector3.zero;
			}
		}

		//ユニットが出てくるエフェクトを設定
		string appearPath = (position == Position.Player) ? "Prefabs/CombatView/Effect/SD/UnitAppearPlayer" : "Prefabs/CombatView/Effect/SD/UnitAppearEnemy";
		oneShotParticle = Instantiate (Resources.Load<ParticleLifeTimeControll> (appearPath));
		oneShotParticle.transform.SetParent (OneShotEffectRoot);
		oneShotParticle.transform.localPosition = Vector3.zero;


		//ダメージ時のエフェクト群
		damageParticles = new DamageParticle[System.Enum.GetNames(typeof(CombatWeaponData.EffectType)).Length];
		for (int i = 0; i < damageParticles.Length; i++) {
			damageParticles[i] = Instantiate(Resources.Load<DamageParticle> (CombatDef.SDDamageParticlePaths[i]));
			damageParticles[i].transform.SetParent (OneShotEffectRoot);
			damageParticles[i].transform.localPosition = Vector3.zero;
			damageParticles[i].transform.localEulerAngles = Vector3.zero;
			damageParticles [i].Stop ();
		}

		smokeEffTransForm = transform.FindChild ("SmokeEffect");

		//分隊表示
		imgLeaderIcon = transform.FindChild ("imgLeaderIcon").GetComponent<SpriteRenderer>();
		imgLeaderIcon.enabled = false;

		//反転
		defaultEuler = position == Position.Player ? 0.0f : FlipDegree;
		Vector3 angle = ImageSD.transform.localEulerAngles;
		angle.y = defaultEuler;
		ImageSD.transform.localEulerAngles = angle;
	}

	//=>レイドボス用のセット
	public void SetEnemyRaidBossUnitData(CombatUnitData data)
	{
		//ユニットセットとAIセット
		appData = SingletonMonoBehaviour<AppData>.Instance;
		soundManager = SingletonMonoBehaviour<SoundManager>.Instance;

		//ユニットのデータをセット
		unitData = data;

		//攻撃順を判定
		orderOfTurnPriority = UnitDef.GetOrderOfTurnPriority(unitData);

		lifeGauge = transform.FindChild("LifeGauge");
		gaugeSprite = lifeGauge.FindChild ("inSide").GetComponent<SpriteRenderer> ();
		refGaugeScale = gaugeSprite.transform.localScale;
		refGaugePosition = gaugeSprite.transform.localPosition; //座標の調整に使う
		refCurrentLife = data.maxHp;	//とりあえずスタート時の状態で初期化して始まる

		//数値エフェクトを取得
		damageText = transform.FindChild("DamageTextRoot").FindChild("DamageText").GetComponent<SDDamageText>();

		AddUnitAI();		//ユニットAIを付与してやる

		//武器
		equipWeapons = new UnitWeapon[Data.weapons.Count];
		Transform effectRoot = ImageSD.transform.FindChild ("ShotEffectRoot");
		for (int i = 0; i < equipWeapons.Length; i++) {
			equipWeapons [i] = gameObject.AddComponent<UnitWeapon> ();
			equipWeapons [i].Init (Data.weapons [i]);
			equipWeapons [i].MakeShotEffect (effectRoot);
		}

		targetMarker = transform.FindChild ("TargetMarker").GetComponent<TargetMarker> ();
		headquaterBackEffRoot = transform.FindChild ("HeadquaterEffectRoot");

		//レイドチップマーク
		raidBossCoreChipMarker = transform.FindChild ("RaidBossCoreMarker").gameObject;

		//SDとフォーカスの設定
		ImageSD.sprite = CombatResourceManager.Instance.GetRaidBossSDSprite(this);//SDセット

		//ユニットが出てくるエフェクトを設定
		string appearPath = "Prefabs/CombatView/Effect/SD/UnitAppearEnemy";
		oneShotParticle = Instantiate (Resources.Load<ParticleLifeTimeControll> (appearPath));
		oneShotParticle.transform.SetParent (OneShotEffectRoot);
		oneShotParticle.transform.localPosition = new Vector3 (0.5f, -0.25f, 0f);
		oneShotParticle.transform.localScale = 3 * Vector3.one;

		//ダメージ時のエフェクト群
		damageParticles = new DamageParticle[System.Enum.GetNames(typeof(CombatWeaponData.EffectType)).Length];
		for (int i = 0; i < damageParticles.Length; i++) {
			damageParticles[i] = Instantiate(Resources.Load<DamageParticle> (CombatDef.SDDamageParticlePaths[i]));
			damageParticles[i].transform.SetParent (OneShotEffectRoot);
			damageParticles[i].transform.localPosition = Vector3.zero;
			damageParticles[i].transform.localEulerAngles = Vector3.zero;
			damageParticles [i].Stop ();
		}

		smokeEffTransForm = transform.FindChild ("SmokeEffect");

		//分隊表示
		imgLeaderIcon = transform.FindChild ("imgLeaderIcon").GetComponent<SpriteRenderer>();
		imgLeaderIcon.enabled = false;
		imgLeaderIcon.gameObject.SetActive (false);//レイドボスは分隊はなしだが念のため

		lifeGauge.gameObject.SetActive (false);//カスタム

		//反転
		defaultEuler = position == Position.Player ? 0.0f : FlipDegree;
		Vector3 angle = ImageSD.transform.localEulerAngles;
		angle.y = defaultEuler;
		ImageSD.transform.localEulerAngles = angle;

		//初期位置を記録
		raidBossInitImageSDPos = ImageSD.transform.localPosition;
	}

	private void AddUnitAI()
	{
		switch (unitData.unitAI) {
		case UnitDef.UnitAI.Sniper:
			unitAI = gameObject.AddComponent<AISniper> ();
			break;
		case UnitDef.UnitAI.DamageDealer:
			unitAI = gameObject.AddComponent<AIDamageDealer> ();
			break;
		case UnitDef.UnitAI.Finisher:
			unitAI = gameObject.AddComponent<AIFinisher> ();
			break;
		case UnitDef.UnitAI.Capture:
			unitAI = gameObject.AddComponent<AICapture> ();
			break;
		case UnitDef.UnitAI.Gambler:
			unitAI = gameObject.AddComponent<AIGambler> ();
			break;
		case UnitDef.UnitAI.Steady:
			unitAI = gameObject.AddComponent<AISteady> ();
			break;
		case UnitDef.UnitAI.Elite:
			unitAI = gameObject.AddComponent<AIElite> ();
			break;
		case UnitDef.UnitAI.InfantryPriority:
			unitAI = gameObject.AddComponent<AIInfantryPriority> ();
			break;
		case UnitDef.UnitAI.WeaponGirlPriority:
			unitAI = gameObject.AddComponent<AIWeaponGirlPriority> ();
			break;
		case UnitDef.UnitAI.ForHeadquarters:
			unitAI = gameObject.AddComponent<AIForHeadquarters> ();
			break;
		case UnitDef.UnitAI.ForCaptain:
			unitAI = gameObject.AddComponent<AIForCaptain> ();
			break;
		case UnitDef.UnitAI.Follower:
			unitAI = gameObject.AddComponent<AIFollower> ();
			break;
		case UnitDef.UnitAI.Ambush:
			unitAI = gameObject.AddComponent<AIAmbush> ();
			break;	
		case UnitDef.UnitAI.RaidBoss:
			unitAI = gameObject.AddComponent<AIRaidBoss> ();
			break;
		}
	}

	//ユニットバナーを取得
	public void SetBanner(UnitBanner banner)
	{
		linkBanner = banner;
		SetLifeGaugeColor ();		//ここで色変更も行ってるから
		SetUnitState(GetCurrentUnitState ());
	}

	private void Update()
	{
		UpdateLifeGauge ();

		//シェイクアニメ
		if (isShake) {
			//攻撃を受けた瞬間にそのコンポーネントの位置を微弱にずらすだけ
			float animTimeCount = Time.timeSinceLevelLoad - shakeStartTime;
			Vector3 shakePos = ImageSD.transform.localPosition;
			shakePos.x = shakeMoveLength * animCurvesParam.Curve.Evaluate (animTimeCount / animCurvesParam.AnimTime) * shakeDirection;

			//レイドボスだったら中央位置を調整
			if (Data.unitType == UnitDef.UnitType.RaidBoss) {
				shakePos += 0.5f * Vector3.right;
			}

			//戻る
			if (animTimeCount > animCurvesParam.AnimTime) {
				isShake = false;
				shakeStartTime = 0.0f;
				shakePos.x = (Data.unitType == UnitDef.UnitType.RaidBoss) ? raidBossInitImageSDPos.x : 0.0f;
			}
			ImageSD.transform.localPosition = shakePos;
		}

		//攻撃時の前後移動
		if (isShiftMoving) {
			UpdateAttackShiftMove ();
		}

		//反転アニメーション制御
		if(IsAutoFlipEnd && UpdateFlip())
			IsAutoFlipEnd = false;

		//エフェクト等のアニメーション制御
		if (isBlink)
			UpdateBlinkAnim ();

		if (isBlur)
			UpdateBlurAnim ();

		if (isFadeOut)
			UpdateFadeOutAnim ();

		//レイドボス出現演出中の上下振動
		if(isAppearRaidBoss)
			UpdateAppearRaidBoss();
	}

	//反転処理を次のフレームにゆだねる
	public bool UpdateFlip()
	{
		bool isFlipEnd = false;
		float animTimeCount = Time.timeSinceLevelLoad - flipStartTime;
		Vector3 euler = ImageSD.transform.localEulerAngles;

		float nextFlipEuler = 0.0f;
		if (isFlip) {
			nextFlipEuler = FlipDegree * (animTimeCount / flipTime);
			if (animTimeCount >= flipTime) {
				nextFlipEuler = FlipDegree;
				isFlipEnd = true;
			}
		} else {
			nextFlipEuler = FlipDegree - FlipDegree * (animTimeCount / flipTime);
			if (animTimeCount >= flipTime) {
				nextFlipEuler = 0.0f;
				isFlipEnd = true;
			}
		}
		//基準の角度を参照
		nextFlipEuler += defaultEuler;
		//y軸を回すだけでいい
		euler.y = nextFlipEuler;
		ImageSD.transform.localEulerAngles = euler;
		return isFlipEnd;
	}

	//攻撃時の前後移動
	private void UpdateAttackShiftMove()
	{
		//武器がセットされてないならとっとと終わる
		if (lastUseWeapon == null) {
			isShiftMoving = false;
			attckAnimStartTime = 0.0f;
			attackShiftTime = 0.0f;
			Vector3 shiftPos = ImageSD.transform.localPosition;
			shiftPos.x = 0.0f;
			ImageSD.transform.localPosition = shiftPos;
			return;
		}

		//範囲攻撃なら何もしない
		if (lastUseWeapon.Data.area > 1) {
			isShiftMoving = false;
			attckAnimStartTime = 0.0f;
			attackShiftTime = 0.0f;
			return;
		}

		//攻撃時の前後移動
		float animTimeCount = Time.timeSinceLevelLoad - attckAnimStartTime;
		Vector3 shakePos = ImageSD.transform.localPosition;
		float plusDirection = 1.0f;
		if (position == Position.Player) {
			if (!isFlip)
				plusDirection = -1.0f;
		} else {
			if (isFlip)
				plusDirection = 1.0f;
		}
		shakePos.x = attackShiftLength * attackShiftCurve.Evaluate (animTimeCount / attackShiftTime) * plusDirection;

		//レイドボスだったら中央位置を調整
		if (Data.unitType == UnitDef.UnitType.RaidBoss) {
			shakePos.x += 0.5f;
		}

		//戻る
		if (animTimeCount > attackShiftTime) {
			isShiftMoving = false;
			attckAnimStartTime = 0.0f;
			attackShiftTime = 0.0f;

			shakePos.x = (Data.unitType == UnitDef.UnitType.RaidBoss) ? raidBossInitImageSDPos.x : 0.0f;
		}
		ImageSD.transform.localPosition = shakePos;
	}

	//【反転調査用】このユニットに対して反転が必要かどうか
	public bool CheckNeedFlipToUnit(CombatUnitObj unit)
	{
		if (Data.unitType == UnitDef.UnitType.RaidBoss)
			return false;

		float ownX = rideChip.Coordinate.x;
		if (rideChip.Coordinate.y % 2 != 0) {
			ownX += 0.5f;
		}

		float otherX = unit.rideChip.Coordinate.x;
		if (unit.rideChip.Coordinate.y % 2 != 0) {
			otherX += 0.5f;
		}

		bool defFlipFlag = (position == Position.Player);
		if (otherX < ownX) {
			//左にいるなら現在の状態を参照
			return defFlipFlag;
		} else if (otherX > ownX) {
			//右にいるなら左向いていいないとだめ
			return !defFlipFlag;
		}
		return false;
	}

	//反転をセットする
	public void SetFlip()
	{
		isFlip = !isFlip;
		flipStartTime = Time.timeSinceLevelLoad;
	}

	public void ReleaseFlip()
	{
		if (isFlip) {
			isFlip = false;
			flipStartTime = Time.timeSinceLevelLoad;
			IsAutoFlipEnd = true;
		}
	}

	//発射モーションとエフェクト発生をこのプレハブにゆだねる
	public void PlayShotEffect(bool isCritical)
	{
		//まだ攻撃する武器すらない場合は終わる
		if (lastUseWeapon != null) {
			isShiftMoving = true;
			attckAnimStartTime = Time.timeSinceLevelLoad;
			attackShiftTime = lastUseWeapon.ShotEffect.SDShiftTime;
			attackShiftCurve = lastUseWeapon.ShotEffect.SDShiftCureve;
			attackShiftLength = lastUseWeapon.ShotEffect.SDShiftLength;

			//もう爆発エフェクトなどは親のカスタムパーティクルシステムで行われるので
			//子のShotEffectのPlayはSDのモーションとセットで発動する
			lastUseWeapon.ShotEffect.Play();
			shotStartTime = Time.timeSinceLevelLoad;

			//連射モードは別途音を出す
			bool isPlaySEResister = false;
			isPlaySEResister = !(lastUseWeapon.Data.seType == CombatWeaponData.SeType.MachineGun);
			isPlaySEResister &= !(lastUseWeapon.Data.seType == CombatWeaponData.SeType.HeaveyMachineGun);
			isPlaySEResister &= !(lastUseWeapon.Data.seType == CombatWeaponData.SeType.MultipleRocket);
			if (isPlaySEResister) {
				var seIndx = CombatDef.GetWeaponSE (lastUseWeapon.Data.seType, isCritical);
				var clip = combatManager.CombatSounds [(int)seIndx];
				soundManager.PlaySE (clip);
			}

		}
	}

	public bool CheckImpactWait()
	{
		float shotTimePass = Time.timeSinceLevelLoad - shotStartTime;
		if (shotTimePass >= lastUseWeapon.ShotEffect.DelayTime)
			return true;
		return false;
	}

	//ライフゲージの更新処理
	private void UpdateLifeGauge()
	{
		//表示上のライフポイントが違う場合
		if (refCurrentLife != Data.currentHp) {

			//減り続けてる最中に増加が走ると、攻撃演出(被弾)が走る前に回復演出が走りだして
			//味方の残りライフがよく見えなくなる。そのため前に食らって減ったpointをこのユニットで保持しておき、
			//それをみながらアニメーションすることで被弾している状況をより分かりやすくさせる
			float nextLife = 0f;
			nextLife = Mathf.Lerp ((float)Data.currentHp, (float)refCurrentLife, 0.5f * Time.deltaTime);

			//もしゲージ演出が、及ぶ範囲外(差分が誤差)なら演出は終わらせるために値をセットする
			float checkGap = Data.currentHp - nextLife;
			if (Mathf.Abs(checkGap) < IgnoredLifeGap) {
				nextLife = Data.currentHp;
			}

			int intNextLife = (int)nextLife;
			refCurrentLife = intNextLife;
			Vector3 nowGaugeSize = gaugeSprite.transform.localScale;
			nowGaugeSize.x = refGaugeScale.x * (nextLife / Data.maxHp);
			if (nextLife <= 0) {
				//計算上はマイナスが入るためさすがに0にしてやる必要がある
				nowGaugeSize = Vector3.zero;
			}
			gaugeSprite.transform.localScale = nowGaugeSize;
			if (nowGaugeSize.x != 0) {
				Vector3 newGaugeScale = refGaugePosition;
				newGaugeScale.x -= 0.5f - (nowGaugeSize.x / refGaugeScale.x / 2.0f);
				gaugeSprite.transform.localPosition = newGaugeScale;
			}
			if (LinkBanner != null) {
				LinkBanner.UpdateLifeGauge (refCurrentLife);
			}
		}
	}

	private void SetLifeGaugeColor()
	{
		//ライフポイントによってゲージの色を変化させる
		Color nextColor = gaugeSprite.color;
		var unitState = UnitDef.GetCurrentStateWithOnlyHP(Data.currentHp, Data.maxHp);
		switch (unitState) {
		case UnitDef.UnitState.None:
			nextColor = commonParams.colorFine;
			break;
		case UnitDef.UnitState.SlightDamaged:
			nextColor = commonParams.colorSlightDamaged;
			break;
		case UnitDef.UnitState.HalfDamaged:
			nextColor = commonParams.colorHalfDamaged;
			break;
		case UnitDef.UnitState.BadlyDamaged:
			nextColor = commonParams.colorBadlyDamaged;
			break;
		}
		gaugeSprite.color = nextColor;

		//バナーのライフゲージ色も同じくして変更
		if (LinkBanner != null) {
			LinkBanner.SetLifeGaugeColor (nextColor);
		}
	}

	//ユニットクリック時の処理
	public bool ClickAction()
	{
		//ユニットの上にいるチップ到達時置いて、そのチップをクリック
		bool isOn = rideChip != null;
		if (!isOn)
			return false;

		//何かイベントがあればtrue
		return rideChip.ActionClick ();
	}
		
	public void CancelAction()
	{
		Data.actionState = CombatDef.ActionState.None;
	}

	//ユニットのチップをセットする
	public void SetRideChip(HexChipObject hexChip)
	{
		//前の情報とれてなければ取得してやる
		if (rideChip != null) {
			rideChip.ClearUnit ();
		}
		hexChipCoordinate = hexChip.Coordinate;
		rideChip = hexChip;
		rideChip.SetUnit (this);
	}

	//相手ユニットが味方機か調査する
	public bool IsFriendUnit(CombatUnitObj otherUnit)
	{
		//自軍同士、他軍同士
		if (position == otherUnit.position)
			return true;
		if (position == Position.Player || otherUnit.position == Position.Player) {
			//どちらかが自軍なら味方
			return false;
		}
		return true;
	}

	//すべての武器から最大攻撃射程を取得
	public int GetMaxRange()
	{
		int maxRange = 0;

		//本部なら攻撃なし
		if (Data.unitType == UnitDef.UnitType.Headquarters) {
			return 0;
		}

		foreach (var weapon in equipWeapons) {
			if (weapon.Data.longestRange > maxRange && weapon.IsCanUse())
				maxRange = weapon.Data.longestRange;
		}
		return maxRange;
	}

	//ターゲットとなることをユニットに施す
	public void SetTarget()
	{
		targetMarker.Show (TargetMarker.MarkerType.Attackabale);
		if (raidBossCoreChipMarker != null) {
			raidBossCoreChipMarker.SetActive (true);
		}
	}

	public void ReleaseTarget()
	{
		targetMarker.SetMaterialChange (false);
		targetMarker.Hide ();
		if (raidBossCoreChipMarker != null) {
			raidBossCoreChipMarker.SetActive (false);
		}
	}

	public void SetTargetFocus(bool isFocus)
	{
		targetMarker.SetMaterialChange (isFocus);
	}


	//ターゲットとなった場合のダメージ処理
	public void SetDamage(int _damage, CombatUnitObj attackedUnit, bool isCritical, bool isHit)
	{
		//ユニットがある本部なら、持っているユニットのダメージを表示させる
		if (Data.unitType == UnitDef.UnitType.Headquarters && LinkBanner != null) {
			LinkBanner.SetDamage (_damage, attackedUnit);
		}

		//攻撃を受けたら
		if (attackedUnit != null) {

			//被弾直前に装甲があるかが一番大事
			//装甲一枚ごとに値を取る
			if (Data.armors != null && Data.armors.Count > 0) {
				float startDelay = 0.0f;
				for (int i = 0; i < Data.armors.Count; i++) {
					if (Data.armors [i].isBroken == false) {
						PlayArmoredParticle (startDelay);
						startDelay += IgnoredLifeGap;
					}
				}
			}

			//ダメージなどのエフェクト
			damageParticles [(int)attackedUnit.LastUseWeapon.Data.effType].Play ();

			//爆発音
			CombatDef.SE clipIndx = CombatDef.SE.Explosion;
			if (attackedUnit.lastUseWeapon.Data.seType != CombatWeaponData.SeType.MachineGun && attackedUnit.lastUseWeapon.Data.seType != CombatWeaponData.SeType.HeaveyMachineGun) {
				clipIndx = CombatDef.SE.Explosion;
			} else {
				clipIndx = CombatDef.GetWeaponSE (attackedUnit.lastUseWeapon.Data.seType, isCritical);
			}
			var clip = combatManager.CombatSounds [(int)clipIndx];
			soundManager.PlaySE (clip);
		}
		damageText.StartAnim(_damage, isCritical, isHit);

		//ダメージがなければここで終わる
		if (_damage <= 0) {
			return;
		}

		//シェイクを開始
		StartShakeAnim (attackedUnit);

		//合計与ダメージを加算
		int actualDamage = _damage;	//合計ダメージ数値を加算する用の一時変数
		if (actualDamage > Data.currentHp) {
			actualDamage = Data.currentHp;	//現在の体力を超えるダメージをいれようとしたら現在の体力でカンスト
		}

		//体力を減らす
		Data.currentHp -= _damage;

		//損傷経験の場合は体力が0にならないようにする
		if (Data.state == UnitDef.UnitState.BadlyDamaged || Data.currentHp > 0 || Data.unitType == UnitDef.UnitType.RaidBoss) {
			//損傷済みは判定しない
			//体が残っているなら判定しない
			//レイドボスは判定しない
		} else {
			//破壊される場合、戦闘モードによって判定が異なる
			var combatType = appData.combatGameData.combatType;
			if (combatType == CombatDef.CombatMode.raid) {
				//レイド戦だったら
				//味方なら残り2 敵なら残り1
				if (position == Position.Player)
				{
					Data.currentHp = 2;
					actualDamage -= 2;
				}
				else
				{
					Data.currentHp = 1;
					actualDamage--;
				}
			} else {
				//通常戦だったら残り1持つ
				Data.currentHp = 1;
				actualDamage--;
			}
		}

		//0になる前に本部を必ず1で維持する
		if (appData.combatGameData.combatType == CombatDef.CombatMode.raid && position == Position.Player && Data.unitType == UnitDef.UnitType.Headquarters && Data.currentHp <= 1) {
			Data.currentHp = 1;
			actualDamage--;
		}

		//0以下になるダメージを食らった処理であるユニット破壊の処理
		if (Data.currentHp <= 0) {
			Data.currentHp = 0;

			//スキルの自動回復チェック
			if (CombatSkillDef.IsAvailableSkill && CombatSkillDef.IsUnitOwnAnySkills(this)) {
				//自動回復スキルを持ってる人
				if (CombatSkillDef.IsUnitOwnSpecialSkill(this, CombatSkillDef.Kind.Saisei) && CombatSkillDef.GetUnitSkill(this).val3 <= 0) {
					//スキル発動
					int per100rand = UnityEngine.Random.Range(0, 101);
					if (per100rand <= CombatSkillDef.GetUnitSkill (this).val1) {
						PlayUseFirstAidKitParticle ();
						float percent = 0.01f * CombatSkillDef.GetUnitSkill (this).val2;
						DebugEx.Log(AnyExtensions.Color("Max HP ; " + Data.maxHp + " percent = " + percent, Color.magenta));
						Data.currentHp = (int)(Data.maxHp * percent);
						SetUnitState(GetCurrentUnitState());
						Data.skill [0].val3++;
					}
				}
			}

			if (CombatSkillDef.IsAvailableSkill == false) {
				//アイテムによる自動回復チェック
				if (Data.items != null && Data.items.Count > 0) {
					for (int i = 0; i < Data.items.Count; i++) {
						if (Data.items [i].kindType != CombatItemData.Kind.DamageControll)
							continue;
						if (Data.items [i].effectValue1 > 0) {
							PlayUseFirstAidKitParticle ();
							Data.items[i].effectValue1--;
							float percent = Data.items [i].effectValue2 / 100.0f;
							Data.currentHp = (int)(Data.maxHp * percent);
							SetUnitState(GetCurrentUnitState());
							Data.isUsedAidKitTurn = true;
							if (Data.items [i].effectValue1 <= 0) {
								Data.items [i].isUsed = true;
								combatManager.SendBattleProgress();
							}
							break;
						}
					}
				}
			}
		}

		//合計与ダメージを加算
		Data.totalDamage += actualDamage;

		//装甲値を減らす
		if (Data.armors != null && Data.armors.Count > 0) {
			float startDelay = 0.0f;
			for (int i = 0; i < Data.armors.Count; i++) {
				if (Data.armors [i].durability > 0 && Data.armors [i].addDef > 0) {
					Data.armors [i].durability -= actualDamage;
					if (Data.armors [i].durability <= 0) {
						PlayArmorBreakedParticle (startDelay);
						startDelay += IgnoredLifeGap;
						Data.armors [i].durability = 0;	//破壊状態にする
						Data.armors [i].isBroken = true;
						Data.def -= Data.armors [i].addDef;
						combatManager.SendBattleProgress ();
					}
				}
			}
		}
	}

	//このユニットの防御力を取得(毎回ダメージ計算のたびにランダムを取るのでメソッドをいれとく)
	public int GetDef()
	{
		var defaultDef = (int)(unitData.def * combatManager.DamageParam.PowDefaultDef);
		var randomDef = (int)(UnityEngine.Random.Range(unitData.def / combatManager.DamageParam.RatioRandomDef, (float)unitData.def) * combatManager.DamageParam.PowRandomDef);
		return defaultDef + randomDef;
	}

	//ランダム幅の最小値での防御力を取得
	public int GetDefRandMin()
	{
		int defaultDef = (int)(unitData.def * combatManager.DamageParam.PowDefaultDef);
		int randomDef = (int)(unitData.def / combatManager.DamageParam.RatioRandomDef * combatManager.DamageParam.PowRandomDef);
		return defaultDef + randomDef;
	}
	public int GetDefRandAvg()
	{
		//平均値防御
		return (GetDefRandMin() + GetDefRandMax()) / 2;
	}
	public int GetDefRandMax()
	{
		//ランダム幅の最大値での防御力
		int defaultDef = (int)(unitData.def * combatManager.DamageParam.PowDefaultDef);
		int randomDef = (int)(unitData.def * combatManager.DamageParam.PowRandomDef);
		return defaultDef + randomDef;
	}

	//自身の状態が変わっているか調べる(自軍戦闘時必要)
	public bool IsChangedUnitState()
	{
		//すでに画像先読みしているのでデータ同士のステートを調べてやる
		return Data.state != GetCurrentUnitState ();
	}

	//自身の状態をセットする(自軍戦闘時必要)
	public void SetUnitState(UnitDef.UnitState newState)
	{
		Data.state = newState;

		SetSmokeEffect();

		//とりあえずバナー側に伝える
		//敵ではないなら一応バナーも居る
		if (linkBanner != null) {
			linkBanner.SetStateChange (Data.state);
			
		}
		SetLifeGaugeColor();


		//捕縛とか連結の場合
		switch (newState) {
		case UnitDef.UnitState.Captured:
		case UnitDef.UnitState.Lashed:
			spChain = new GameObject("sd_chain").AddComponent<SpriteRenderer>();
			spChain.sprite = Resources.Load<Sprite>("Images/CombatView/captureChain_SD");
			spChain.gameObject.layer = LayerMask.NameToLayer("CombatArea");
			spChain.transform.SetParent(transform);
			spChain.sortingOrder = ImageSD.sortingOrder;
			spChain.transform.localEulerAngles = Vector3.zero;
			spChain.transform.localScale = ImageSD.transform.localScale;
			spChain.transform.localEulerAngles = Vector3.zero;
			var pos = ImageSD.transform.localPosition;
			pos.z -= 0.1f;
			spChain.transform.localPosition = pos;
			break;
		}
	}

	//ユニットの状態を取得
	public UnitDef.UnitState GetCurrentUnitState()
	{
		if (Data.state == UnitDef.UnitState.Repairing || Data.state == UnitDef.UnitState.OnMission) {
			return Data.state;	// 修理中任務中は他何もせず
		}

		if (Data.state == UnitDef.UnitState.Captured || Data.state == UnitDef.UnitState.Crushed || Data.state == UnitDef.UnitState.Lashed) {
			return Data.state;	// 既に捕縛されてるorリンク中orすでに破壊判定の状態にいる場合はそのまま返す
		}

		//ライフの状態によって状態を判別
		if (Data.currentHp >= (Data.maxHp / 4) * 3)
			return UnitDef.UnitState.None;			//健全				//%75
		if (Data.currentHp >= Data.maxHp / 2)
			return UnitDef.UnitState.SlightDamaged;	//％50 <= 軽損傷<％75
		if (Data.currentHp >= Data.maxHp / 4) {
			//最大HPが小さい場合は大損傷扱い
			if (Data.maxHp <= 11) {
				return UnitDef.UnitState.BadlyDamaged;
			}
			return UnitDef.UnitState.HalfDamaged;		//％25 <= 中損傷<50%
		}
		//レイド時の本部は残り1以下で撤退と判定させる
		if (appData.combatGameData.combatType == CombatDef.CombatMode.raid && position == Position.Player && Data.unitType == UnitDef.UnitType.Headquarters && Data.currentHp <= 1) {
            return UnitDef.UnitState.Evacuated;
        }
        if(Data.currentHp >= 1)
			return UnitDef.UnitState.BadlyDamaged;	//％25 > 大損傷
		if(Data.currentHp <= 0)
			return UnitDef.UnitState.Crushed;		//破壊
		//絶対にあり得ないケースだがリザルトに影響する部分なのでこのままにしておく
		DebugEx.LogError("ユニットの状態判定異常");

		return Data.state;								//エラー対策
	}

	//ユニットが行動可能か？のチェック => 味方は戦闘準備時に、敵はユニットが移動終了後に判定
	public bool IsEnableAction()
	{
		bool isEnableAction = true;
		isEnableAction &= Data.state != UnitDef.UnitState.Captured;
		isEnableAction &= Data.state != UnitDef.UnitState.Crushed;
		isEnableAction &= Data.state != UnitDef.UnitState.Lashed;
        isEnableAction &= Data.state != UnitDef.UnitState.Evacuated;
		return isEnableAction;
	}

	//指定チップから対象ユニットを攻撃可能かを取得
	public bool CheckAttackableUnit(CombatUnitObj targetUnit, HexChipObject baseChip)
	{
		int distance = 0;
		distance = CombatHexMap.GetChipDistance (baseChip, targetUnit.rideChip);
		if (distance <= 0)
			return false;

		foreach (var weapon in equipWeapons) {
			if(weapon.IsCanUse() && weapon.GetMaxRange() >= distance){
				int val =  weapon.GetDamageWithRangeTable(targetUnit.GetParentUnitClass(), distance - 1);
				if (val > 0) {
					return true;
				}
			}
		}

		return false;
	}

	public bool IsOutofAmmo()
	{
		foreach(var weapon in equipWeapons) {
			if (weapon.IsCanUse())
				return false;	//使い切ってないならとっとと終わる
		}
		return true;			//武器が使い切られてるなら非操作状態(出撃不能状態)にする
	}

	public bool CheckAttackableUnit(CombatUnitObj targetUnit)
	{
		return CheckAttackableUnit (targetUnit, rideChip);
	}

	public AIBase.NextAction GetNextAction()
	{
		return unitAI.ActionDecision ();
	}

	//対象ユニットを捕縛可能かチェック
	public bool IsCapturebleUnit(CombatUnitObj unit)
	{
		//pvpなら待遇も条件有
		if(appData.combatGameData.combatType != CombatDef.CombatMode.pvp) {
			if (unit.position == Position.Enemy && !unit.Data.isCapturable) {
				//捕縛不可能な敵は捕縛できない
				return false;
			}
			if (position == Position.Enemy) {
				//捕縛する側が敵の場合
				if (GetParentUnitClass () != UnitDef.UnitClass.Infantry) {
					//敵が歩兵でない
					return false;
				}
				if(unit.unitData.mrg == 1){
					return false;
				}
			}
		} else {
			if (position == Position.Enemy && GetParentUnitClass () != UnitDef.UnitClass.Infantry && Data.unitProp != UnitDef.UnitProp.Magician) {
				//敵が歩兵でない
				return false;
			}
		}
		//本部は捕縛できない
		if (unit.Data.unitType == UnitDef.UnitType.Headquarters) {
			return false;
		}
		//pvp以外では歩兵は捕縛できない
		if (appData.combatGameData.combatType != CombatDef.CombatMode.pvp && unit.GetParentUnitClass () == UnitDef.UnitClass.Infantry) {
			return false;
		}
		//分隊長は捕縛できない
		if (unit.LeaderFlag) {
			return false;
		}
		//中損傷なら収容できる
		//大損傷経験 => 大損傷
		if (unit.GetCurrentUnitState () != UnitDef.UnitState.HalfDamaged &&
			    unit.GetCurrentUnitState () != UnitDef.UnitState.BadlyDamaged) {
			return false;
		}
		return true;
	}

	public bool IsCanRelleaseCapturedUnit(CombatUnitObj unit)
	{
		if (unit.Data.state != UnitDef.UnitState.Captured && unit.Data.state != UnitDef.UnitState.Lashed)
			return false;
		if (IsFriendUnit (unit) == false)
			return false;

		return true;
	}

	public void CheckReleasableUnits()
	{
		//周囲に捕縛されている味方車両がいるかどうか
		var aroundChips = combatManager.HexMap.GetAroundChips (rideChip);
		foreach (var chip in aroundChips) {
			if (chip.placementUnit != null && IsCanRelleaseCapturedUnit (chip.placementUnit)){ 
				releasableUnitList.AddWithoutOverlap (chip.placementUnit);
				chip.placementUnit.SetReleasableFlag ();
			}
		}
	}

	//解放できるユニットのフラグを外してリストを消す
	public void ClearReleasableUnitsList()
	{
		foreach (var unit in releasableUnitList) {
			unit.RemoveReleasableFlag ();
		}
		releasableUnitList.Clear ();
	}

	//周囲に回収できるユニットがあるかどうか
	public void CheckCapturebleUnits()
	{
		//【戦車回収車】のみ
		if (unitData.unitProp != UnitDef.UnitProp.TankRecoveryVehicle)
			return;

		var aroundChips = combatManager.HexMap.GetAroundChips (rideChip);
		foreach (var chip in aroundChips) {
			//ユニットがあり
			if (chip.placementUnit != null) {
				//捕縛されていて
				if (chip.placementUnit.Data.state == UnitDef.UnitState.Captured || chip.placementUnit.Data.state == UnitDef.UnitState.Lashed) {
					//自軍のものでないなら
					if (IsFriendUnit (chip.placementUnit) == false) {
						capturebleUnitList.AddWithoutOverlap (chip.placementUnit);
						chip.placementUnit.SetCapturebleFlag ();
					}
				}
			}
		}
	}

	public void ClearCapturebleUnits()
	{
		foreach (var unit in capturebleUnitList) {
			unit.RemoveCapturebleFlag ();
		}
		capturebleUnitList.Clear ();
	}

	private void SetReleasableFlag()
	{
		targetMarker.Show (TargetMarker.MarkerType.Releasable);
	}

	private void RemoveReleasableFlag()
	{
		targetMarker.Hide ();
	}

	private void SetCapturebleFlag()
	{
		targetMarker.Show (TargetMarker.MarkerType.Captureble);
	}

	private void RemoveCapturebleFlag()
	{
		targetMarker.Hide ();
	}

	//捕縛されてたユニットから解放される時
	public void ReleaseFromCaptured()
	{
		Data.state = UnitDef.UnitState.None;	//一時的にステータスを戻しておく
		SetUnitState(GetCurrentUnitState());
		SetUnitState(Data.state);	//戻す

		//チェーンスプライトを削除
		if (spChain != null) {
			Destroy (spChain.gameObject);
			spChain = null;
		}

		//エフェクト
		PlayCaputreReleaseParticle();

		if (Data.state != UnitDef.UnitState.Lashed) {
			//解放時のボイス
			soundManager.PlayVoice (CombatResourceManager.Instance.GetUnitVoice (this, VoiceDef.VoiceType._release));
		}
	}

	//攻撃対象に対して使用する武器を選ぶ
	public void ChoseAttackWeapon(CombatUnitObj targetUnit)
	{
		lastUseWeapon = null;
		int distance = CombatHexMap.GetChipDistance (rideChip, targetUnit.rideChip);
		//　射程内で使用可能な武器をリストアップ
		List<UnitWeapon> availableWeaponList = new List<UnitWeapon> ();
		foreach (var weapon in equipWeapons) {
			if (weapon.IsCanUse () && weapon.GetMaxRange () >= distance) {
				availableWeaponList.Add (weapon);
			}
		}

		//射程、クラス相性などから装備武器を比較して、最大ダメージを選ぶ
		int comparedMaxDamageVal = 0;
		foreach (var weapon in availableWeaponList) {
			int damageVal = weapon.GetDamageWithRangeTable (targetUnit.GetParentUnitClass (), distance - 1);
			if (damageVal > comparedMaxDamageVal) {
				comparedMaxDamageVal = damageVal;
				lastUseWeapon = weapon;
			}
		}

		//ダメージを与えられる武器がない場合
		if (lastUseWeapon == null) {
			for (int i = 0; i < availableWeaponList.Count; i++) {
				UnitWeapon weapon = availableWeaponList [i];
				//対空ミサイルは装甲・歩兵には使わない
				if (weapon.Data.kind == CombatWeaponData.Kind.AntiAircraftMissile && (targetUnit.GetParentUnitClass () == UnitDef.UnitClass.Armar || targetUnit.GetParentUnitClass () == UnitDef.UnitClass.Infantry))
					continue;	//選択種外

				//各射程のダメージ値を比較
				for (int rangeIndex = 0; rangeIndex < weapon.Data.longestRange; rangeIndex++) {
					int dmgVal = weapon.Data.atk_ArmoredWithRangeTable [rangeIndex];
					if (dmgVal > comparedMaxDamageVal)
						lastUseWeapon = weapon;
					dmgVal = weapon.Data.atk_InfactryWithRangeTable [rangeIndex];
					if (dmgVal > comparedMaxDamageVal)
						lastUseWeapon = weapon;
					dmgVal = weapon.Data.atk_AviationWithRangeTable [rangeIndex];
					if (dmgVal > comparedMaxDamageVal)
						lastUseWeapon = weapon;
				}
			}
			comparedMaxDamageVal = 0;
		}
	}

	//指定された武器を発射する
	public void Fire(UnitWeapon UseWeapon)
	{
		UseWeapon.Fire ();//※コルーチンを開始する処理
		ammoDegree += UseWeapon.GetAmmmoDegree ();
	}

	//ターン事にユニット自身の武器のクールタイムを入れる
	public void WeaponCooldown()
	{
		//大本営は撃てない
		if (unitData.unitType == UnitDef.UnitType.Headquarters) {
			return;
		}

		//各武器のクールダウン
		foreach (var weapon in EquipWeapons) {
			weapon.WeaponCooldown ();
		}
	}

	//ターンの始めに行動可能なユニットの表示を戻す
	public void PrepareForTurn()
	{
		if (IsEnableAction()) {
			//ターンを始める状態にする
			ImageSD.color = Color.white;
			if (LinkBanner != null) {
				LinkBanner.PrepareForTurn ();
			}
		}
	}

	//ターンが終わった際にユニットの行動状態を終了させる
	public void SetTurnEnd()
	{
		//行動終了に暗くするものは全て暗くする
		ImageSD.color = stateEndColor;
		if (LinkBanner != null) {
			LinkBanner.SetDisable ();
		}
	}

	//開始時の体力から減っていないか
	public bool IsFirstDamage()
	{
		return unitData.startHp <= unitData.currentHp;
	}

	//ユニットの状態に応じた煙のエフェクト
	private SpriteRenderer spChain;
	private void SetSmokeEffect()
	{
		bool isSmokeDestransion = currentSmokeParticle != null;
		isSmokeDestransion &= Data.state != UnitDef.UnitState.Crushed;
		isSmokeDestransion &= Data.state != UnitDef.UnitState.Captured;
		isSmokeDestransion &= Data.state != UnitDef.UnitState.Lashed;
        isSmokeDestransion &= Data.state != UnitDef.UnitState.Evacuated;
        
        if (isSmokeDestransion) {
			Destroy(currentSmokeParticle.gameObject);
		}

		string effectPath = string.Empty;
		switch (Data.state) {
		case UnitDef.UnitState.SlightDamaged:
			effectPath = "Prefabs/CombatView/Effect/SD/SmokeEffect_SlightDamaged";
			break;
		case UnitDef.UnitState.HalfDamaged:
			effectPath = "Prefabs/CombatView/Effect/SD/SmokeEffect_HalfDamaged";
			break;
		case UnitDef.UnitState.BadlyDamaged:
			effectPath = "Prefabs/CombatView/Effect/SD/SmokeEffect_BadlyDamaged";
			break;

		default:
			effectPath = string.Empty;
			break;
		}

		if (effectPath.Length > 0) {
			currentSmokeParticle = Instantiate (Resources.Load<ParticleSystem> (effectPath));
			currentSmokeParticle.transform.SetParent (smokeEffTransForm);
			currentSmokeParticle.transform.localScale = Vector3.one;
			currentSmokeParticle.transform.localEulerAngles = Vector3.zero;
			currentSmokeParticle.transform.localPosition = Vector3.zero;
		}
	}

	//被弾時の画像揺れをスタート
	private void StartShakeAnim(CombatUnitObj attackedUnit)
	{
		//攻撃を受けた相手の向き
		AttackedDirection dir = AttackedDirection.None;
		if (attackedUnit != null) {
			if (attackedUnit.rideChip.Coordinate.x < rideChip.Coordinate.x) {
				dir = AttackedDirection.Right;
			} else if (attackedUnit.rideChip.Coordinate.x > rideChip.Coordinate.x) {
				dir = AttackedDirection.Left;
			}
		}
		switch (dir) {
		case AttackedDirection.Left:
			shakeDirection = -1.0f;
			break;
		case AttackedDirection.Right:
			shakeDirection = 1.0f;
			break;						
		default:
			shakeDirection = (position == Position.Player) ? -1.0f : 1.0f;
			break;
		}

		isShake = true;
		//ダメージを受けた側の画像アニメションを取得
		if (attackedUnit != null) {
			animCurvesParam.SetDamagedAnimWithWeaponKind (attackedUnit.lastUseWeapon.Data.effType);
		} else {
			animCurvesParam.SetDamagedAnimWithWeaponKind (CombatWeaponData.EffectType.Cannon);
		}

		shakeStartTime = Time.timeSinceLevelLoad;
	}

	//ワンショット用のパーティクルの再生要求
	public void DeployParticlePlay()
	{
		if (Data.unitType == UnitDef.UnitType.RaidBoss) {
			oneShotParticle.Play (2f);
		} else {
			oneShotParticle.Play ();
		}	
	}

	//再生後のパーティクルを再使用する
	public void ResetDeployParticle()
	{
		string appearPath = (position == Position.Player) ? "Prefabs/CombatView/Effect/SD/UnitAppearPlayer" : "Prefabs/CombatView/Effect/SD/UnitAppearEnemy";
		oneShotParticle = Instantiate (Resources.Load<ParticleLifeTimeControll> (appearPath));
		oneShotParticle.transform.SetParent (OneShotEffectRoot);
		oneShotParticle.transform.localPosition = Vector3.zero;
	}

	//ワンショットのエフェクト => 捕縛解除
	private void PlayCaputreReleaseParticle()
	{
		oneShotParticle = Instantiate (Resources.Load<ParticleLifeTimeControll> ("Prefabs/CombatView/Effect/SD/CaptureReleaseParticle"));
		oneShotParticle.transform.SetParent (OneShotEffectRoot);
		oneShotParticle.transform.localEulerAngles = Vector3.zero;
		oneShotParticle.transform.localPosition = Vector3.zero;
		oneShotParticle.Play ();
		combatManager.WaitTime = oneShotParticle.LifeTime;
	}

	//ワンショットのエフェクト => 応急修理キット
	private void PlayUseFirstAidKitParticle()
	{
		oneShotParticle = Instantiate (Resources.Load<ParticleLifeTimeControll> ("Prefabs/CombatView/Effect/SD/UseFirstAidKitParticle"));
		oneShotParticle.transform.SetParent (OneShotEffectRoot);
		oneShotParticle.transform.localPosition = Vector3.zero;
		oneShotParticle.Play ();
		if (combatManager.GetCombatStep != CombatDef.CombatStep.SupportBombing) {
			combatManager.WaitTime = oneShotParticle.LifeTime;
		}
	}

	//ワンショットのエフェクト
	private void PlayArmoredParticle(float delay)
	{
		ParticleSystem eff = Instantiate (Resources.Load<ParticleSystem> ("Prefabs/CombatView/Effect/SD/ArmorEffect"));
		eff.startDelay = delay;
		eff.transform.SetParent (OneShotEffectRoot);
		eff.transform.localPosition = Vector3.zero;
	}

	//ワンショットのエフェクト => 装甲破壊
	private void PlayArmorBreakedParticle(float delay)
	{
		ParticleSystem eff = Instantiate (Resources.Load<ParticleSystem> ("Prefabs/CombatView/Effect/SD/ArmorBreaked"));
		eff.startDelay = delay;
		eff.transform.SetParent (OneShotEffectRoot);
		eff.transform.localPosition = Vector3.zero;
	}

	//レイドボスの出現演出
	public void PlayAppearRaidBossParticle()
	{
		Vector3[] positions = new Vector3[]{
			new Vector3 (0f, -0.5f, -10.0f),
			new Vector3 (0.25f, -0.55f, -10.0f),
			new Vector3 (0.5f, -0.6f, -10.0f),
			new Vector3 (0.75f, -0.55f, -10.0f),
			new Vector3 (1f, -0.5f, -10.0f)
		};
		string effectPath = "Prefabs/CombatView/Effect/SD/RaidBossAppearSmokeEffect";
		for(int i = 0; i < positions.Length; i++) {
			ParticleSystem eff = Instantiate (Resources.Load<ParticleSystem> (effectPath));
			eff.transform.SetParent (smokeEffTransForm);
			eff.transform.localPosition = positions[i];
			eff.transform.localScale = Vector3.one;
			eff.transform.localEulerAngles = Vector3.zero;
			eff.transform.SetParent (this.transform.parent, true);
            Destroy(eff.gameObject, 3f);
		}
	}

	//破壊アニメの開始
	public void StartCrushAnim()
	{
		//見た目を消す
		ImageSD.enabled = false;
		if (LeaderFlag) {
			ImageLeaderIcon.enabled = false;
		}
		lifeGauge.gameObject.SetActive (false);//カスタム

		//破壊エフェクト表示
		GameObject boomEffect = Instantiate(Resources.Load<GameObject> ("Prefabs/CombatView/Effect/SD/UnitDestroy"));
		boomEffect.transform.SetParent (OneShotEffectRoot);
		boomEffect.transform.localScale = Vector3.one;
		boomEffect.transform.localPosition = Vector3.zero;
		boomEffect.transform.localEulerAngles = Vector3.zero;

		//時間の初期化
		destroyAnimTimeCount = 0.0f;

		if (linkBanner != null) {
			linkBanner.StartDestoryParticle ();
		}

		//必ず入ってる
		soundManager.PlaySE(combatManager.CombatSounds[(int)CombatDef.SE.Explosion]);
	}

	//破壊アニメの更新処理 => 爆破後待機
	public bool UpdateCrushAnim()
	{
		destroyAnimTimeCount += Time.deltaTime;
		if(destroyAnimTimeCount >= WaitDestoryTime)
			return true;
		return false;
	}

	//撤退アニメの開始
	public void StartEvacuatedAnim()
	{
		if (LeaderFlag) {
			ImageLeaderIcon.enabled = false;
		}
		lifeGauge.gameObject.SetActive (false);//カスタム

		//時間の初期化
		destroyAnimTimeCount = 0.0f;

		if (linkBanner != null) {
			linkBanner.StartDestoryParticle ();
		}

		waitTimeRaidBossEffect = 0.0f;
		isFadeOut = true;

		//撤退音
		soundManager.PlaySE(GenAudioRes.SEClips.Escape);
	}

	//レイドボス爆破演出
	public void StartCrushRaidBossAnim()
	{
		prevShakePos = transform.localPosition;
		waitTimeRaidBossEffect = 0.0f;

		//レイドボス音
		soundManager.PlaySE(GenAudioRes.SEClips.RaidBossAppear);
	}

	//レイドボス爆破演出の更新処理 => 爆破のみ(ユニットのフェードアウトは別途で行っているため)
	public bool UpdateCrushRaidBossAnim(float deltaTime)
	{
		waitTimeRaidBossEffect += deltaTime;
		float ratioTimeForSec = waitTimeRaidBossEffect / WaitDestoryTime;
		//振動
		float shakeValY = 0.025f * Mathf.Sin(62.831853f * ratioTimeForSec);	//1秒で10周期
		Vector3 tempPos = prevShakePos;
		tempPos.y += shakeValY;
		transform.localPosition = tempPos;
		//赤色にする => imageのみ
		Color nextColor = Color.black;
		nextColor.r = ratioTimeForSec;
		ImageSD.color = nextColor;

		//コアチップはアニメが重なるから消しておく
		if (waitTimeRaidBossEffect >= WaitDestoryTime) {
			waitTimeRaidBossEffect = 0.0f;
			raidBossCoreChipMarker.SetActive (false);
			return true;
		}
		return false;
	}

	//爆発エフェクトを出す
	public void PlayRaidBossExplosion(bool isRaidBoss)
	{
		//爆発音
		soundManager.PlaySE(combatManager.CombatSounds[(int)CombatDef.SE.Explosion]);

		//爆発するエフェクトをマップ上に表示する
		GameObject boomEffect = Instantiate(Resources.Load<GameObject> ("Prefabs/CombatView/Effect/SD/UnitDestroy"));
		boomEffect.transform.SetParent (OneShotEffectRoot);
		boomEffect.transform.localScale = (isRaidBoss) ? 0.33f * Vector3.one : Vector3.one;
		boomEffect.transform.localPosition = Vector3.zero;
		boomEffect.transform.localEulerAngles = Vector3.zero;
		
		//レイドボスは固定位置に出す
		if (Data.unitType == UnitDef.UnitType.RaidBoss) {
			boomEffect.transform.position = new Vector3(-15.4f, 6.3f, -7.2f);
		}
	}

	//点滅
	public void StartBlinkAnim()
	{
		isBlink = true;
		waitTimeRaidBossEffect = 0f;
		ImageSD.color = Color.white;
	}
	public bool UpdateBlinkAnim()
	{
		waitTimeRaidBossEffect += Time.deltaTime;
		float val = Mathf.Cos(2f * Mathf.PI * waitTimeRaidBossEffect);
		ImageSD.color = new Color (1, 1, 1, Mathf.Abs (val));

		//1秒で1往復 = 一秒で切る
		if (waitTimeRaidBossEffect >= 1.0f) {
			isBlink = false;
			waitTimeRaidBossEffect = 0f;
			ImageSD.color = Color.white;
			return true;
		}
		return false;
	}

	//ブラー
	private const float blurTime = 0.25f;
	public void StartBlurAnim()
	{
		isBlur = true;
		waitTimeRaidBossEffect = 0f;
		beforeEffScale = ImageSD.transform.localScale;
		ImageSD.color = Color.white;
	}
	public bool UpdateBlurAnim()
	{
		//0.25秒で切る
		float ratio = waitTimeRaidBossEffect / blurTime;
		waitTimeRaidBossEffect += Time.deltaTime;
		ImageSD.color = new Color (1f, 1f, 1f, 1f - ratio);		//消えてく
		ImageSD.transform.localScale = 2.0f * ratio * beforeEffScale;			//拡大してく

		if (waitTimeRaidBossEffect >= blurTime) {
			isBlur = false;
			waitTimeRaidBossEffect = 0f;
			ImageSD.color = Color.white;
			ImageSD.transform.localScale = beforeEffScale;
			return true;
		}
		return false;
	}

	//フェードアウト
	public void UpdateFadeOutAnim()
	{
		float animTime = 1.0f;
		float ratio = waitTimeRaidBossEffect / animTime;
		Color newColor = Color.white;
		newColor.a = 1.0f - ratio;
		waitTimeRaidBossEffect += Time.deltaTime;
		ImageSD.color = newColor;

		if (waitTimeRaidBossEffect >= 1.0f) {
			isFadeOut = false;
			waitTimeRaidBossEffect = 0f;
		}
	}

	//レイドボス出現演出
	private Vector3 prevShakePos;
	public void StartAppearRaidBoss()
	{
		prevShakePos = transform.localPosition;

		//レイドボスの出現演出で出すスモーク演出
		PlayAppearRaidBossParticle();
		Invoke ("DeployParticlePlay", 3.5f);	//出現エフェクトを遅らせて出す

		Vector3 tempPos = transform.localPosition;
		tempPos.y -= 0.5f;
		transform.localPosition = tempPos;

		waitTimeRaidBossEffect = 0.0f;
		isAppearRaidBoss = true;	//出現演出中であることを保持しておく
	}
	public bool UpdateAppearRaidBoss()
	{
		waitTimeRaidBossEffect += Time.deltaTime;
		float ratioTimeForSec = waitTimeRaidBossEffect / WaitDestoryTime;	//1秒で1
		float addPerSec = 20.0f;
		float val = 0.02f * Mathf.Sin(2.0f * Mathf.PI * ratioTimeForSec * addPerSec);	//1秒で20周期
		transform.localPosition = new Vector3(prevShakePos.x + val, prevShakePos.y - 0.5f * (1.0f - ratioTimeForSec), prevShakePos.z);

		//WaitDestroyTimeまで行ったら終わる
		if(waitTimeRaidBossEffect >= WaitDestoryTime) {
			waitTimeRaidBossEffect = 0.0f;
			isAppearRaidBoss = false;//出現演出終わり
			//最終的な位置に戻しとく
			transform.localPosition = prevShakePos;
			ImageSD.color = Color.white;
			return true;
		}
		return false;
	}

	//マップ上に事前配置位置を見せる演出を出す
	public void StartPreSetMap()
	{
		//一度だけ行いたい処理
		if (gameObject.activeSelf)
			return;

		//表示する
		gameObject.SetActive(true);

		//ライフゲージは非表示
		lifeGauge.gameObject.SetActive(false);

		//SD半透明
		Color nextColor = Color.white;
		nextColor.a = 0.5f;
		ImageSD.color = nextColor;
	}

	//事前配置位置を表示する演出を終わらせる
	public void EndPreSetMap()
	{
		//ライフゲージ表示
		lifeGauge.gameObject.SetActive(true);

		//SD普通に戻す
		Color nextColor = Color.white;
		ImageSD.color = nextColor;
		gameObject.SetActive(false);
	}

	//親クラス参照
	public UnitDef.UnitClass GetParentUnitClass()
	{
		switch (unitData.unitClass) {
		case UnitDef.UnitClass.Infantry:
		case UnitDef.UnitClass.MechanizedInfantryGround:
		case UnitDef.UnitClass.MechanizedInfantryFlying:
			return UnitDef.UnitClass.Infantry;
		case UnitDef.UnitClass.Armar:
			return UnitDef.UnitClass.Armar;
		case UnitDef.UnitClass.Aviation:
			return UnitDef.UnitClass.Aviation;
		}
		DebugEx.LogError ("No Deffined Class.");
		return UnitDef.UnitClass.Infantry;
	}

	//チュートリアルの戦闘に限り、ユニットにフォーカスエフェクトを描画する
	private GameObject tutorialFocusArrow;
	private GameObject enemySelectFocus;
	public void SetTutorialFocusArrow()
	{
		string resources = position == Position.Player ? "TutorialUnitFocus" : "TutorialUnitTarget";
		tutorialFocusArrow = Instantiate(Resources.Load<GameObject>("Prefabs/CombatView/Tutorial/" + resources));
		tutorialFocusArrow.transform.SetParent (transform);
		tutorialFocusArrow.transform.localPosition = Vector3.zero;
		tutorialFocusArrow.transform.localEulerAngles = Vector3.zero;
		if (LinkBanner != null) {
			LinkBanner.SetTutorialFocusArrow ();
		}
	}

	public void RemoveTutorialFocusArrow()
	{
		if (tutorialFocusArrow != null) {
			Destroy (tutorialFocusArrow.gameObject);
			tutorialFocusArrow = null;
		}
		if (LinkBanner != null) {
			LinkBanner.RemoveTutorialFocusArrow ();
		}
	}

	//敵のフォーカスを表示する
	public void SetSelectFocus()
	{
		//敵SD縁取りを生成していればそれをセットする
		if (enemySelectFocus != null) {
			enemySelectFocus.gameObject.SetActive (true);
			if (LinkBanner != null) {
				LinkBanner.SetSelectFocus ();
			}
		}
	}

	//敵のフォーカスを非表示にする
	public void RemoveSelectFocus()
	{
		if (enemySelectFocus != null) {
			enemySelectFocus.gameObject.SetActive (false);
			if (LinkBanner != null) {
				LinkBanner.RemoveSelectFocus ();
			}
		}
	}

	public bool CheckFocusShown()
	{
		if (enemySelectFocus == null)
			return false;
		return enemySelectFocus.gameObject.activeSelf;
	}

	//バナーのターゲットマーカーを表示する
	public void ShowBannerTargetMark(bool isHalf)
	{
		if (LinkBanner != null) {
			LinkBanner.ShowTargetMarker (isHalf);
		}
	}

	public void HideBannerTargetMark()
	{
		if (LinkBanner != null) {
			LinkBanner.HideTargetMarker ();
		}
	}

	public void SwitchBannerTargetAlpha()
	{
		//ユニットにもバナーにもカーソルが合っていない場合にtrueを渡す
		if (LinkBanner != null) {
			LinkBanner.TargetMarkerAlphaSwitch (!ClickAction() && !LinkBanner.IsPointerOn());
		}
	}

	public void AdjustRaidBossDispComponents()
	{
		//SD
		ImageSD.transform.localScale = Vector3.one;
		ImageSD.transform.localPosition = new Vector3(0.5f, 0.5f, 0f);
		//ターゲットマーカー
		targetMarker.transform.localPosition = new Vector3 (0, -0.2f, 0);
		
		//ライフゲージ
		TransLifeGauge.localPosition = new Vector3(0.5f, 1f, 0f);
		TransLifeGauge.localScale = new Vector3(0.75f, 0.75f, 1f);
		
		//ダメージ表示
		var embedTransform = damageText.transform.parent;
		embedTransform.localPosition = new Vector3(0.5f, 0.5f, 0f);
		//分隊長
		if (ImageLeaderIcon != null) {
			ImageLeaderIcon.transform.localPosition = new Vector3(-0.1f, 1, 0);
			ImageLeaderIcon.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		}

		//変更したので記録しなおす
		raidBossInitImageSDPos = ImageSD.transform.localPosition;
	}
}
