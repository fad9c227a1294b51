/*
 * A base component for level phases that are linked into a chain. Setting completed stops the
 * phase, calls OnCompleted, activates each phase in unlocks and stops each phase in deactivates.
 * Setting failed stops the phase, calls OnFailure and starts each phase in unlockOnFailure.
 * Starting and stopping go through the running property, whose setter calls OnActivate or
 * OnDeactivate only when the value actually changes. Start and Reset both run the OnStart
 * coroutine, which calls Initialize, waits one frame and then activates a phase whose _running
 * field was already true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class LevelPhase : MonoBehaviour
{
	bool _completed, _failed;

    public List<LevelPhase> unlocks;
    public List<LevelPhase> deactivates;
    public List<LevelPhase> unlockOnFailure;

    protected CameraControl _cameraControl;

	public bool _running;

	protected LevelPhase()
	{
		_running = false;
	}

	public bool completed
	{
		get
		{
			return _completed;
		}
		set
		{
			// Only a change of value does anything, so setting true twice completes once, and
			// setting false never calls a hook.
			if (_completed != value)
			{
				_completed = value;

				if (_completed)
				{
					Complete();
				}
			}
		}
	}

	public bool failed
	{
		get { return _failed; }
		set
		{
			if (_failed != value)
			{
				_failed = value;

				if (_failed)
				{
					Fail();
				}
			}
		}
	}

    protected CameraControl cameraControl
    {
        get
        {
            if (_cameraControl == null)
                _cameraControl = GameObject.FindWithTag("CameraSystem").GetComponentInChildren<CameraControl>();
            return _cameraControl;
        }
    }

	public bool running
	{
		get { return _running; }
		private set
		{
			if (_running != value)
			{
				_running = value;
				UpdateRunning();
			}
		}
	}

	/// <summary>
	/// Entering the running state clears completed and failed first, so a phase that finished
	/// earlier can complete or fail again after it is reactivated.
	/// </summary>
	private void UpdateRunning()
	{
		if (_running)
		{
			completed = false;
			failed = false;
			OnActivate();
		}
		else
		{
			OnDeactivate();
		}
	}

	public void ActivatePhase(MonoBehaviour activator)
	{
		running = true;
	}

	private void Complete()
	{
		// The phase stops before its hooks and links run, so OnDeactivate is called before
		// OnCompleted.
		running = false;
		OnCompleted();

        foreach (var levelPhase in unlocks)
        {
            levelPhase.ActivatePhase(this);
        }

        foreach (var levelPhase in deactivates)
        {
            levelPhase.running = false;
        }
    }

	private void Fail()
	{
		running = false;
		OnFailure();

        foreach (var levelPhase in unlockOnFailure)
        {
            levelPhase.running = true;
        }
    }

	void Start()
	{
		StartCoroutine("OnStart");
	}

	IEnumerator OnStart()
	{
		Initialize();
		yield return null; // Minimize magic by requiring a frame before Activation.

		// This tests the public field rather than going through the setter. A phase marked running
		// before it starts never triggered OnActivate, so it is activated here directly.
		if (_running)
		{
			completed = false;
			failed = false;
			OnActivate();
		}
		// This branch is reached only when the phase was not running, because the branch above
		// clears completed.
		if (_completed)
		{
			Complete();
		}
	}

	public void Reset()
	{
		completed = false;
		failed = false;
		// The field is written directly, so no OnDeactivate is called during a reset. OnStart then
		// re-initializes the phase one frame later.
		_running = false;
		OnReset();
		StartCoroutine("OnStart");
	}

	public virtual void Initialize()
	{
		/* Called on OnStart, before OnActivate */
	}

	public virtual void OnActivate()
	{
		/* Called when running == true */
	}

	public virtual void OnDeactivate()
	{
		/* Called when running == false */
	}

	public virtual void OnCompleted()
	{
		/* Called when completed == true */
	}

	public virtual void OnFailure()
	{
		/* Called when failed == true */
	}

	public virtual void OnReset()
	{
		/* Called when class is resetting */
	}
}
