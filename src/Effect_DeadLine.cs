/*
 * Pulses the alpha of a red shine image between 0 and 1 each frame. ChangeType sets the pulse step
 * and the line height for a warning level. Until ChangeType is called, speed is 0, so the shine
 * stays at full alpha.
 */
using UnityEngine;
using TalroDor.BallX;
using UnityEngine.UI;

public class Effect_DeadLine : MonoBehaviour {
    public static Effect_DeadLine instance;

    [SerializeField]
    private RectTransform deadLine;

    [SerializeField]
    private Image shine;

    float speed;

    Color color;

    WarningType type;

    public float small = 10;

    public float middle = 20;

    public float big = 35;

    void Awake() {
        instance = this;
    }

    void Start() {
        color = Color.red;
        type = WarningType.small;
    }

    /// <summary>
    /// Each level pairs a per-frame alpha step with a height set in the inspector. A level outside
    /// these three cases leaves both unchanged.
    /// </summary>
    public void ChangeType(WarningType t) {
        type = t;
        switch(type) {
            case WarningType.small:
                speed = 0.01f;
                deadLine.sizeDelta = new Vector2(deadLine.sizeDelta.x, small);
                break;
            case WarningType.middle:
                speed = 0.03f;
                deadLine.sizeDelta = new Vector2(deadLine.sizeDelta.x, middle);
                break;
            case WarningType.big:
                speed = 0.08f;
                deadLine.sizeDelta = new Vector2(deadLine.sizeDelta.x, big);
                break;
        }
    }

    public WarningType warningType {
        get {
            return type;
        }
    }

    /// <summary>
    /// The step is applied per frame, not per second. At 0.03, alpha goes from 1 to 0 in about 34
    /// frames; the clamp below then pins it at 0 and flips the sign.
    /// </summary>
    void Update() {
        if(color.a >= 1) {
            speed = -1 * Mathf.Abs(speed);
        }
        else if(color.a <= 0) {
            speed = Mathf.Abs(speed);
        }
        color.a += speed;
        if(color.a <= 0) {
            color.a = 0;
            speed = Mathf.Abs(speed);
        }
        else if(color.a >= 1) {
            color.a = 1;
            speed = -1 * Mathf.Abs(speed);
        }

        shine.color = color;
    }
}
