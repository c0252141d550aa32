using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the timed animations: played, progress goes from 0 to 1 along curve in duration
/// seconds, one step per frame; rewound, it goes back to 0. The component is enabled only while
/// it runs.
/// </summary>
public abstract class AnimationBase : MonoBehaviour
{
    public float          duration = 1.0F;
    public AnimationCurve curve    = AnimationCurve.Linear(0.0F, 0.0F, 1.0F, 1.0F);

    /// <summary>
    /// Called once when the current play or rewind ends, then cleared.
    /// </summary>
    public Action OnCompleteEvent;

    /// <summary>
    /// When set, a rewind runs the curve backwards (1 - curve(1 - t)), mirroring the play.
    /// </summary>
    public bool inverseCurveOnRewind { get; set; }

    private float  m_time;
    private float  m_target;
    private Action m_onComplete;

    public float progress
    {
        get
        {
            if (inverseCurveOnRewind && m_target == 0.0F)
            {
                return 1.0F - curve.Evaluate(1.0F - m_time);
            }

            return curve.Evaluate(m_time);
        }
    }

    /// <summary>
    /// Idle until played.
    /// </summary>
    protected virtual void Awake()
    {
        enabled = false;
    }

    protected virtual void Start()
    {
    }

    public void Initialize(float duration, AnimationCurve curve)
    {
        this.duration = duration;
        this.curve = curve;
    }

    /// <summary>
    /// Reads "Duration" (float) and "Curve" (AnimationCurve) when present.
    /// </summary>
    public virtual void Initialize(Hashtable parameters)
    {
        if (parameters.ContainsKey("Duration"))
        {
            duration = (float)parameters["Duration"];
        }

        if (parameters.ContainsKey("Curve"))
        {
            curve = (AnimationCurve)parameters["Curve"];
        }
    }

    /// <summary>
    /// Plays on from the current point; so does Rewind, backwards.
    /// </summary>
    public void Play()
    {
        Run(1.0F, null);
    }

    public void Play(Action onComplete)
    {
        Run(1.0F, onComplete);
    }

    /// <summary>
    /// Plays from the start; subclasses read the arguments.
    /// </summary>
    public virtual void Play(params object[] objs)
    {
        m_time = 0.0F;
        Run(1.0F, null);
    }

    public void Rewind()
    {
        Run(0.0F, null);
    }

    public void Rewind(Action onComplete)
    {
        Run(0.0F, onComplete);
    }

    private void Run(float target, Action onComplete)
    {
        m_target = target;
        m_onComplete = onComplete;
        enabled = true;
    }

    /// <summary>
    /// Subclasses call this first, then apply progress. A zero duration ends in one frame.
    /// </summary>
    protected virtual void Update()
    {
        m_time = Mathf.MoveTowards(m_time, m_target, Time.deltaTime / duration);

        if (m_time != m_target)
        {
            return;
        }

        enabled = false;

        // Both are cleared before the calls, so that a callback may start the animation again.
        Action onComplete = m_onComplete, onCompleteEvent = OnCompleteEvent;
        m_onComplete = null;
        OnCompleteEvent = null;

        if (onComplete != null)
        {
            onComplete();
        }

        if (onCompleteEvent != null)
        {
            onCompleteEvent();
        }
    }
}
