/*
 * Shows a car's specs on the selection UI, with each value as text out of 100 and a bar tweened to
 * match.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class CarSpecification : MonoBehaviour
{
    public Text txt_price;
    public Text txt_power;
    public Text txt_speed;
    public Text txt_suspension;
    public Text txt_fual;

    public Image img_power;
    public Image img_speed;
    public Image img_suspension;
    public Image img_fual;

    public static CarSpecification Instance;
    void Awake()
    {
        // Set in Awake, so the last instance to wake is the one GameController.OnChangeCar
        // reaches.
        Instance = this;
    }
    public void SetCarSpecification(CarController.CarSpec carspec)
    {
        // Specs are read on a 0-100 scale and turned into 0-1 fill amounts: a Power of 75 shows
        // "75/100" and fills the bar to 0.75.
        float power = carspec.Power * 0.01f;
        float speed = carspec.Speed * 0.01f;
        float suspension = carspec.Suspension * 0.01f;
        float fualcapacity = carspec.FualCapacity * 0.01f;

        txt_price.text = carspec.Price + string.Empty;
        txt_power.text = carspec.Power + "/" + 100;
        txt_speed.text = carspec.Speed + "/" + 100;
        txt_suspension.text = carspec.Suspension + "/" + 100;
        txt_fual.text = carspec.FualCapacity + "/" + 100;

        // Each bar eases from its current fill over 0.8 s, so switching cars animates from the old
        // value to the new one.
        DOTween.To(() => img_power.fillAmount, x => img_power.fillAmount = x, power, 0.8f).SetEase(Ease.OutCubic);
        DOTween.To(() => img_speed.fillAmount, x => img_speed.fillAmount = x, speed, 0.8f).SetEase(Ease.OutCubic);
        DOTween.To(() => img_suspension.fillAmount, x => img_suspension.fillAmount = x, suspension, 0.8f).SetEase(Ease.OutCubic);
        DOTween.To(() => img_fual.fillAmount, x => img_fual.fillAmount = x, fualcapacity, 0.8f).SetEase(Ease.OutCubic);
    }

}
