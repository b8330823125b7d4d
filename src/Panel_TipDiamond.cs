/*
 * Pops up a reward notice that shows a count, spins a light graphic every frame and destroys
 * itself when the confirm button is pressed. Tip loads the prefab once and creates one copy per
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_TipDiamond : MonoBehaviour
{
    static Panel_TipDiamond _tipModel = null;

    [SerializeField]
    Image confirmBtn = null;

    [SerializeField]
    Text getNumTXT = null;

    [SerializeField]
    Transform light = null;
    float rotation;

    void Awake()
    {
        ActiveButton(confirmBtn).click = (btn) =>
           {
               Destroy(gameObject);
           };
    }
    public void Show(int num)
    {
        getNumTXT.text = "X" + num;
    }

    void LateUpdate()
    {
        // Turns the light one degree clockwise per rendered frame, so its speed follows the frame
        // rate. The rotation wraps from -360 back to 0 to keep the value small.
        if (light != null)
        {
            light.localRotation = Quaternion.Euler(0, 0, rotation);
            rotation -= 1;
            if (rotation <= -360)
            {
                rotation = 0;
            }
        }
    }


    public static void Tip(int num)
    {
        if (_tipModel == null)
        {
            _tipModel = Resources.Load<Panel_TipDiamond>("prefabs/TIP_diamond");
        }
        Panel_TipDiamond tip = Instantiate(_tipModel);
        tip.Show(num);
    }

    /// <summary>
    /// Reuses a MyButton already on the image or adds one, and replaces its click sound only when a
    /// sound is passed.
    /// </summary>
    protected MyButton ActiveButton(Image image, AudioClip sound = null)
    {
        MyButton button = image.GetComponent<MyButton>();
        if (button == null)
        {
            button = image.gameObject.AddComponent<MyButton>();
        }
        if (sound != null)
        {
            button.mClickSound = sound;
        }
        return button;
    }
}
