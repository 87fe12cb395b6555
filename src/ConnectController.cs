/*
 * Plays a looping connection indicator. Each frame two timers advance by delta time, and the
 * butterfly image shows the sprite indexed by the first timer's value. Dots are switched on
 * according to the second timer, and all of them are hidden again whenever its time reads zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectController : Controller<Model>
{
    public Image butterfly;
    public Image bg;
    public Sprite[] anim = new Sprite[4];
    public Image[] dot_anim = new Image[3];

    ELMERIA.Util.DeltaTimer timer = new ELMERIA.Util.DeltaTimer();
    ELMERIA.Util.DeltaTimer dot_timer = new ELMERIA.Util.DeltaTimer();

    void OnEnable()
    {
        // Resets both timers and the visuals on every enable, so the animation restarts from the
        // first sprite with no dots.
        timer.Set(0, 3, 0.25f, true);
        timer.SetRoot(true);
        dot_timer.Set(0, 6, 1f, true);
        dot_timer.SetLoop(true);
        butterfly.sprite = anim[0];

        foreach(var dot in dot_anim)
        {
            dot.gameObject.SetActive(false);
        }
    }

    public override void Dispatch(Model data)
    {


    }


    void Update()
    {
        timer.Update(Time.deltaTime);
        dot_timer.Update(Time.deltaTime);

        // Swaps the sprite only when the timer's integer value points at a different frame.
        if (butterfly.sprite != anim[(int)timer.GetCurrentValue()])
        {
            butterfly.sprite = anim[(int)timer.GetCurrentValue()];
        }

        // Turns on one dot per whole unit of the dot timer's value; i % 3 wraps onto the three dot
        // images, so values above 3 reuse them.
        for (int i = 0; i < (int)dot_timer.GetCurrentValue(); i++)
        {
            if (!dot_anim[i % 3].gameObject.activeSelf)
                dot_anim[i % 3].gameObject.SetActive(true);
        }


        if (dot_timer.GetCurrentTime() == 0)
        {
            foreach (var dot in dot_anim)
            {
                dot.gameObject.SetActive(false);
            }
        }




    }

}
