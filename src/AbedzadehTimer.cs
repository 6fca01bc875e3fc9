/*
 * Counts down six seconds after each enable and shows the remaining whole seconds in this object's
 * UILabel through ArabicFixer. It stops and calls ske.TimeEnded once the count reaches zero.
 */
using UnityEngine;
using ArabicSupport;

public class AbedzadehTimer : MonoBehaviour 
{
    const int elapse = 6;

	private float endTime;
    bool go;


    public SkipToEndScreen ske;
    // Use this for initialization
    void Start () 
	{

    }
	
	// Update is called once per frame
	void Update ()
	{
        if (go == false)
        {
            return;
        }

        // The cast truncates: enabled at time 10, the label shows 0 just after 15, so TimeEnded
        // fires about five seconds in.
        int remainTime = (int)(endTime - Time.time);

        this.GetComponent<UILabel>().text = ArabicFixer.Fix((remainTime).ToString());
 
        if (remainTime <= 0)
        {
            go = false;
            endTime = 0;
            ske.TimeEnded();
        }

	}

    void OnEnable()
    {
        go = true;

        endTime = Time.time + elapse;
    }
}
