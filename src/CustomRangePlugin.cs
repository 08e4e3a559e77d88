using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Tweens a CustomRange: min and max both go from the start to the end value by the eased progress.
/// </summary>
public class CustomRangePlugin : ABSTweenPlugin<CustomRange, CustomRange, NoOptions>
{
    public override CustomRange ConvertToStartValue(TweenerCore<CustomRange, CustomRange, NoOptions> t, CustomRange value)
    {
        return value;
    }

    public override void SetChangeValue(TweenerCore<CustomRange, CustomRange, NoOptions> t)
    {
        t.changeValue = t.endValue - t.startValue;
    }

    public override void EvaluateAndApply(NoOptions options, Tween t, DOSetter<CustomRange> setter, float elapsed, CustomRange startValue, CustomRange changeValue, float duration)
    {
        float easeVal = EaseManager.Evaluate(t, elapsed, duration);
        setter(startValue + new CustomRange(changeValue.min * easeVal, changeValue.max * easeVal));
    }
}
