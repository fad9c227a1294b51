/*
 * Turns a HUDIcon into a button. While active it registers its Master2D element name with a
 * ButtonManager found by tag. Each frame it polls the manager and the listed keys, firing onEnter
 * and onExit when selection changes and onDown and onUp on click edges. Start activates it after
 * the base registration, and OnDestroy deactivates it.
 */
using UnityEngine;

public class HUDIconButton : HUDIcon
{
	private ButtonManager _manager;
	private ButtonManager manager
	{
		get{return _manager ?? (_manager = Hierarchy.GetComponentWithTag<ButtonManager>());}
	}
	
	public KeyCode[] keys;
	public EventInfo onDown = new EventInfo();
	public EventInfo onUp = new EventInfo();
	public EventInfo onEnter = new EventInfo();
	public EventInfo onExit = new EventInfo();
	
	private bool _buttonActive;
	public bool buttonActive
	{
		get{return _buttonActive;}
		set
		{
			// Only a real change subscribes or unsubscribes, so setting it twice does not register
			// twice.
			if(value && !_buttonActive) Subscribe();
			else if(!value && _buttonActive) Unsubscribe();
			
			_buttonActive = value;
		}
	}
	
	private string element
	{
		get
		{
			if(rectangleSettings.useElement2D) return rectangleSettings.element2DName;
			throw new System.Exception("HUDIconButton without using a element is currently not supported");
		}
	}
	
	public bool allowKeyboardSelect = true;
	
	protected override void Start()
	{
		base.Start();
		buttonActive = true;
	}
	
	public void EnableKeyboardSelect()
	{
		SetKeyboardSelect(true);
	}
	
	public void DisableKeyboardSelect()
	{
		SetKeyboardSelect(false);
	}
	
	/// <summary>
	/// Resubscribes while active, because the manager receives the flag only at subscription.
	/// </summary>
	void SetKeyboardSelect(bool value)
	{
		allowKeyboardSelect = value;
		if(buttonActive)
		{
			Unsubscribe();
			Subscribe();
		}
	}
	
	void Subscribe()
	{
		manager.SubscribeButton(element,allowKeyboardSelect);
	}
	void Unsubscribe()
	{
		manager.UnsubscribeButton(element);
	}
	
	void Update()
	{
		if(!buttonActive) return;
		
		foreach(KeyCode key in keys)
		{
			// Key presses fire onDown only, never onUp.
			if(Input.GetKeyDown(key)) onDown.Invoke();
		}
		
		// wasInside and wasClicked make each event fire once per transition rather than every
		// frame.
		if(manager.IsSelected(element) && !wasInside)
		{
			onEnter.Invoke();
			wasInside = true;
		}
		else if(!manager.IsSelected(element) && wasInside)
		{
			onExit.Invoke();
			wasInside = false;
		}
		
		if(manager.IsBeingClicked(element) && !wasClicked)
		{
			onDown.Invoke();
			wasClicked = true;
		}
		else if(!manager.IsBeingClicked(element) && wasClicked)
		{
			onUp.Invoke();
			wasClicked = false;
		}
	}
	
	bool wasInside;
	bool wasClicked;
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		buttonActive = false;
	}
}
