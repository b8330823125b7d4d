/*
 * On Show, spawns a copy of the serialized effect prefab as a child of this object at local offset
 * (0, -420, 0). ShowClear only writes a log line.
 */
using UnityEngine;
using UnityEngine.UI;
using TalroDor.BallX;

public class Effect_Boom : MonoBehaviour {

    public static Effect_Boom instance;

    [SerializeField]
    private Transform effect;

    private void Awake()
    {
        instance = this;
    }

    public void Show()
    {
        Debug.Log("显示爆炸动画");
        Transform newEffect = Instantiate(effect, transform);
        newEffect.localPosition = new Vector3(0, -420, 0);
    }

    public void ShowClear()
    {
        Debug.Log("显示爆炸动画");
    }
}
