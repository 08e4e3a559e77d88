/*
 * Defines a two-float range value with component-wise addition and subtraction, and a component
 * that tweens one such range with DOTween through a shared custom plugin. Start launches the tween
 * once. Update copies both ends of the current value into a UI text every frame, so the label
 * follows the animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public struct CustomRange
{
    public float min;
    public float max;
    public CustomRange(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    public static CustomRange operator +(CustomRange c1, CustomRange c2)
    {
        return new CustomRange(c1.min + c2.min, c1.max + c2.max);
    }
    public static CustomRange operator -(CustomRange c1, CustomRange c2)
    {
        return new CustomRange(c1.min - c2.min, c1.max - c2.max);
    }
}

public class CustomPluginExampleBrain : MonoBehaviour
{
    static CustomRangePlugin customRangePlugin = new CustomRangePlugin();

    public Text txtCustomRange;

    CustomRange customRange = new CustomRange(0, 10);

    // Use this for initialization
    void Start()
    {
        // Animates customRange from (0, 10) to (20, 100) over 4 seconds. The setter lambda writes
        // each interpolated value back into the field that Update reads.
        DOTween.To(customRangePlugin, () => customRange, x => customRange = x, new CustomRange(20, 100), 4);
    }

    // Update is called once per frame
    void Update()
    {
        txtCustomRange.text =
            "" + customRange.min + "\n"
            + customRange.max;
    }
}
