/*
 * Plays short particle effects for splashes and crushes through two command queues, so callers
 * only add requests and the effects run later from one coroutine. SplashParticleAt and
 * CrushParticleAt are static and add commands to the singleton's lists. CommandRoutine runs at
 * most one command from each list per frame. Splashes reuse one shared system that is moved and
 * recoloured each time. Crushes take a pooled ParticleSystemHandler chosen by a key built from the
 * crush type.
 */
using GarnoNo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MonoSingleton<ParticleManager> {

    [SerializeField]
    private ParticleSystemHandler splashParticleMain;
    [SerializeField]
    private ParticleSystem splashParticleSub;

    /// <summary>
    /// Both lists are created only when CommandRoutine starts in Start, so the static enqueue
    /// methods need Start to have run first.
    /// </summary>
    private List<ParticleCommand> crushCommands;
    private List<ParticleCommand> splashCommands;

    /// <summary>
    /// One struct serves both queues: splashes fill Pos and Color, and crushes fill Pos and Type.
    /// </summary>
    private struct ParticleCommand {
        public Vector3 Pos;
        public CrushObject Type;
        public Color Color;
    }

    private void Awake() {

    }

    private void Start() {
        StartCoroutine(CommandRoutine());
    }

    private IEnumerator CommandRoutine() {

        crushCommands = new List<ParticleCommand>();
        splashCommands = new List<ParticleCommand>();

        while (true) {

            if (crushCommands.Count > 0) {
                var command = crushCommands[0];
                // Remove drops the first element equal to this value, and the element at index 0
                // is always a match, so the lists work as first-in, first-out queues.
                crushCommands.Remove(command);
                CrushParticleExecute(command);
            }

            if (splashCommands.Count > 0) {
                var command = splashCommands[0];
                splashCommands.Remove(command);
                SplashParticleExecute(command);
            }

            // One command per list per frame spreads bursts out. Ten crush requests in one frame
            // play over the next ten frames.
            yield return null;
        }
    }

    public static void SplashParticleAt(Vector3 pos, Color col) {
        Instance.splashCommands.Add(new ParticleCommand() {
            Pos = pos,
            Color = col
        });
    }

    /// <summary>
    /// The splash system is shared, so a new splash moves and recolours the same system that played
    /// the last one.
    /// </summary>
    private static void SplashParticleExecute(ParticleCommand command) {
        var pos = command.Pos;
        var col = command.Color;
        Instance.splashParticleMain.transform.position = pos;
        Instance.splashParticleMain.SetColor(col);
        var main = Instance.splashParticleSub.main;
        // The sub system is recoloured here, while the main handler is recoloured through
        // SetColor, so both parts of the splash use the same colour.
        main.startColor = col;
        Instance.splashParticleMain.Play();
    }

    public static void CrushParticleAt(Vector3 pos, CrushObject type) {
        Instance.crushCommands.Add(new ParticleCommand() {
            Pos = pos,
            Type = type
        });
    }

    private void CrushParticleExecute(ParticleCommand command) {
        var type = command.Type;
        var pos = command.Pos;

        string poolKey = null;
        // Several types share a key, for example Egg2 and Egg3 or Ball3 and Ball4. Types whose
        // case sets no key keep poolKey null and play nothing.
        switch (type) {
            case CrushObject.Egg1:
                poolKey = "EggCrush1";
                break;
            case CrushObject.Egg2:
            case CrushObject.Egg3:
                poolKey = "EggCrush2";
                break;
            case CrushObject.Egg4:
                break;
            case CrushObject.Hamburger1:
                poolKey = "HamburgerCrush1";
                break;
            case CrushObject.Hamburger2:
                poolKey = "HamburgerCrush2";
                break;
            case CrushObject.Hamburger3:
                break;
            case CrushObject.Hamburger4:
                poolKey = "HamburgerCrush4";
                break;
            case CrushObject.Fruit1:
                poolKey = "FruitCrush1";
                break;
            case CrushObject.Fruit2:
                poolKey = "FruitCrush2";
                break;
            case CrushObject.Fruit3:
                poolKey = "FruitCrush3";
                break;
            case CrushObject.Fruit4:
                break;
            case CrushObject.IceCream1:
                break;
            case CrushObject.IceCream2:
                poolKey = "IceCreamCrush2";
                break;
            case CrushObject.IceCream3:
                poolKey = "IceCreamCrush3";
                break;
            case CrushObject.IceCream4:
                break;
            case CrushObject.Phone1:
                poolKey = "PhoneCrush1";
                break;
            case CrushObject.Phone2:
                poolKey = "PhoneCrush2";
                break;
            case CrushObject.Phone3:
                poolKey = "PhoneCrush3";
                break;
            case CrushObject.Phone4:
                break;
            case CrushObject.Money1:
                poolKey = "MoneyCrush1";
                break;
            case CrushObject.Money2:
                poolKey = "MoneyCrush2";
                break;
            case CrushObject.Money3:
                poolKey = "MoneyCrush3";
                break;
            case CrushObject.Money4:
                break;
            case CrushObject.ColorToy1:
                break;
            case CrushObject.ColorToy2:
                break;
            case CrushObject.ColorToy3:
                poolKey = "ColorToyCrush3";
                break;
            case CrushObject.ColorToy4:
                break;
            case CrushObject.Ball1:
                poolKey = "BallCrush1";
                break;
            case CrushObject.Ball2:
                poolKey = "BallCrush2";
                break;
            case CrushObject.Ball3:
            case CrushObject.Ball4:
                poolKey = "BallCrush3";
                break;
            case CrushObject.Can1:
                break;
            case CrushObject.Can2:
                break;
            case CrushObject.Can3:
                break;
            case CrushObject.Can4:
                break;
            case CrushObject.Clock1:
                poolKey = "ClockCrush1";
                break;
            case CrushObject.Clock2:
                poolKey = "ClockCrush2";
                break;
            case CrushObject.Clock3:
                poolKey = "ClockCrush3";
                break;
            case CrushObject.Clock4:
                break;
            case CrushObject.Patisserie1:
                poolKey = "PatisserieCrush1";
                break;
            case CrushObject.Patisserie2:
                break;
            case CrushObject.Patisserie3:
                poolKey = "PatisserieCrush3";
                break;
            case CrushObject.Patisserie4:
                poolKey = "PatisserieCrush4";
                break;
            case CrushObject.Explosive1:
                poolKey = "ExplosiveCrush1";
                break;
            case CrushObject.Explosive2:
                poolKey = "ExplosiveCrush2";
                break;
            case CrushObject.Explosive3:
                poolKey = "ExplosiveCrush3";
                break;
            case CrushObject.Explosive4:
                poolKey = "ExplosiveCrush4";
                break;
            case CrushObject.Juice1:
            case CrushObject.Juice2:
                poolKey = "JuiceCrush1";
                break;
            case CrushObject.Juice3:
                poolKey = "JuiceCrush3";
                break;
            case CrushObject.Juice4:
                poolKey = "JuiceCrush4";
                break;
            case CrushObject.Diamond1:
                poolKey = "DiamondCrush1";
                break;
            case CrushObject.Diamond2:
                break;
            case CrushObject.Diamond3:
                break;
            case CrushObject.Diamond4:
                break;
            default:
                break;
        }

        if (!string.IsNullOrEmpty(poolKey)) {
            var ps = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<ParticleSystemHandler>(poolKey);
            // A null result from the pool is skipped, so the crush is dropped without an effect.
            if (ps != null) {
                ps.transform.position = pos;
                ps.Play();
            }
        }
    }
}
