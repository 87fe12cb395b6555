using UnityEngine;

// Base of the carousels that turn a ring of slides: the slides in ring order (buffer, started
// from InitialBuffer), the slide in front (index), the places a slide can stand at, and how fast
// a turn goes (one turn takes 1 / RotationSpeed seconds). Subclasses say how a turn looks.
public abstract class CircularSlideshow : MonoBehaviour
{
    public SlideshowElement SlideshowElementPrefab;
    public SlideshowElement[] InitialBuffer = new SlideshowElement[0];

    public Transform TopPosition;
    public Transform LeftPosition;
    public Transform RightPosition;
    public Transform HiddenPosition;

    public float RotationSpeed = 4f;

    protected SlideshowElement[] buffer = new SlideshowElement[0];
    protected int index;

    // Turns the ring by direction steps (0 lays the slides out where they stand).
    public abstract void Navigate(int direction);

    // n wrapped onto the ring's places 0 .. buffer.Length - 1.
    protected int Mod(int n)
    {
        int length = buffer == null ? 0 : buffer.Length;
        if (length == 0)
        {
            return 0;
        }
        return ((n % length) + length) % length;
    }
}
