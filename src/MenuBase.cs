/*
 * Base behaviour for popup menus. Open activates the object, optionally closes sibling menus, pops
 * the menu panel in with an iTween scale and staggers in the buttons and special content;
 * OpenCompleted reveals the content once the scale finishes. Close deactivates the object at once.
 * The _opening and _closing flags block re-entry, the static OnMenuOpen and OnMenuClose delegates
 * report each menu's name, and the base Update calls CheckIfKeyboardMoved to slide the menu when
 * the on-screen keyboard appears or hides.
 */
using UnityEngine;
using System.Collections;

public class MenuBase : MonoBehaviour {
	/*
	 * The order of the GameObjects are 
	 * 
	 * MenuBase gameobject / prefab
	 *  - Menu child object with the class name 
	*/
	
	public GameObject menu;
	public GameObject leftButton;
	public GameObject rightButton;
	public GameObject content;
	public GameObject specialContent;
	
	[SerializeField]
	bool _closeOtherMenus;
	[SerializeField]
	private bool _keepOpen;
	
	private bool _closing = false;
	private bool _opening = false;
	
	private bool _blueButtonActive;
	private bool _redButtonActive;
	private bool _specialContentActive;
	
	public delegate void MenuCloseDelegate( string menuName );
	public delegate void MenuOpenDelegate( string menuName );

	public static MenuOpenDelegate OnMenuOpen;
	public static MenuCloseDelegate OnMenuClose;
	
	private bool _firstRun = false;

    bool lastFrameKeyboard = false;
    int waitTime = 0;

	private Vector3 startPos = Vector3.zero;

    [SerializeField]
    protected Vector3 TweenDist = new Vector3(0, 400, 0);
	
	/// <summary>
	/// Records the resting local position and destroys any iTween components left on this object,
	/// which stops any tweens still attached to it.
	/// </summary>
	protected virtual void Awake() {
		if(startPos == Vector3.zero) {
			startPos = transform.localPosition;
		}

		if(transform.localPosition != startPos) {
			transform.localPosition = startPos;
		}

		iTween[] tweens = this.GetComponents<iTween>();
		for(int i = 0; i < tweens.Length; i++) {
			Object.Destroy( tweens[ i ] );
		}
	}

	protected void InitButtonsForAnimation( bool forced = false )
	{
		// Button and special-content visibility is captured only on the first call unless forced,
		// and it decides which items Open animates.
		if(_firstRun && !forced) {
            return;
		}
		
		_firstRun = true;
		
		_blueButtonActive = (leftButton == null) ? false : leftButton.activeSelf;
		_redButtonActive = (rightButton == null) ? false : rightButton.activeSelf;
		_specialContentActive = (specialContent == null) ? false : specialContent.activeSelf;
	}

	// Use this for initialization
	private void Start ()
	{
		startPos = transform.localPosition;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		CheckIfKeyboardMoved();
	}
	
	public bool KeepOpen {
		get { return _keepOpen; }
	}
	
	protected bool Closing {
		get { return _closing; }
	}
	
	protected bool Opening {
		get { return _opening; }
	}

	protected void Open()
    {

        // A second Open while the scale tween is still running is ignored; OpenCompleted clears
        // the flag.
        if ( _opening ){
            return;
		}
		
		_opening = true;
		_closing = false;
		
		if ( _closeOtherMenus ){
            CloseOtherMenus();
		}
        
        this.gameObject.SetActive( true );
		
		//-- before actually hiding the buttons, make sure we know their current values. (needed for animation)
		InitButtonsForAnimation();
		
		//-- and then hide them  
		if ( content != null ){
            content.SetActive( false );
		}       
		
		
		if ( menu ) {
			menu.transform.localScale = new Vector3( 0, 0 , 1 );
			
			Hashtable h = new Hashtable();
			h.Add( "scale", Vector3.one );
			h.Add( "time", 0.2f );
			h.Add( "oncomplete" , "OpenCompleted" );
			h.Add( "oncompletetarget" , this.gameObject );
			h.Add( "easetype", iTween.EaseType.easeOutBack );
			iTween.ScaleTo( menu , h );
		}

		// Delays stack so the items appear in turn. With both buttons active, the left one starts
		// at 0.2 s, the right at 0.3 s and the extra buttons at 0.4 s. Special content shares the
		// first 0.2 s slot and adds no delay.
		float delay = 0.2f;
		if(_specialContentActive) {
			AnimateItem( delay , specialContent , 0.3f );
		}

		if(_blueButtonActive) {
			AnimateItem( delay , leftButton , 0.2f );
			delay += 0.1f;
		}
		
		if(_redButtonActive) {
			AnimateItem( delay , rightButton , 0.2f );
			delay += 0.1f;
		}
		
		AnimateExtraButtons(delay);

        if (OnMenuOpen != null) {
			// base.name is this GameObject's name, and it is passed as the menu name to every
			// listener of the static delegate.
			OnMenuOpen( base.name );
        }
	}

	public virtual void AnimateExtraButtons( float delay ){

	}
	
	/// <summary>
	/// Collapses the object to zero scale, then grows it back to full size after the delay.
	/// </summary>
	public void AnimateItem ( float delay , GameObject button , float duration )
	{
		button.transform.localScale = new Vector3( 0, 0 , 1 );
		
		Hashtable h = new Hashtable();
		h.Add( "scale", Vector3.one );
		h.Add( "time", duration );
		h.Add( "delay", delay );
		h.Add( "easetype", iTween.EaseType.easeOutBack );
		iTween.ScaleTo( button , h );		
	}
	
	protected virtual void OpenCompleted ()
	{
		//-- reveal the buttons again
		if ( content != null ) {
			content.SetActive( true );
		}

        _opening = false;
    }
	
	public virtual void ClosePressed()
	{
		Close();
	}
	
	public virtual void Close()
	{
		if ( _closing ){ return; }
		_opening = false;
		_closing = true;

		// Closing finishes in the same call: the object is deactivated and listeners are notified
		// right away.
		CloseCompleted();
	}
	
	protected void CloseCompleted()
	{
		_closing = false;
		this.gameObject.SetActive ( false );
		if ( OnMenuClose != null ) {
			OnMenuClose( base.name );
		}
	}
    
    private void CloseOtherMenus()
    {
        Transform parent = transform.parent;
        if ( parent == null ) {
            return;
        }
        
        // Loop thru the transform and fin all the onscreen menus that isn't "keepOpen"
        for ( int i = 0; i < parent.childCount; i++ ) {
            MenuBase mb = parent.GetChild( i ).GetComponent< MenuBase >();
            if ( mb != null ) {
                // Check if the found menu isn't the current menu and not marked as keepOpen
                if ( mb != this && !mb.KeepOpen ) {
                    mb.Close();
                }
            }
        }
    }
    

    protected void CheckIfKeyboardMoved()
    {
        // The keyboard check runs once every 16 frames. The counter reaches 16, the check runs and
        // resets it to 0, and the increment below brings it to 1.
        if (waitTime > 15)
        {
			if (lastFrameKeyboard != TouchScreenKeyboard.visible)
			{
				Hashtable hash = new Hashtable();
				hash.Add("scale", Vector3.one);
				hash.Add("oncomplete", "OpenCompleted");
				hash.Add("oncompletetarget", this.gameObject);
                // When the keyboard shows, the menu moves by TweenDist from its resting spot, 400
                // units up by default; when it hides, the menu returns to startPos. When the move
                // completes it also runs OpenCompleted.
                if (TouchScreenKeyboard.visible)
                {
                    hash.Add("position", TweenDist + startPos);
                }
                else
                {
                    hash.Add("position", startPos);
                }
                lastFrameKeyboard = TouchScreenKeyboard.visible;
                hash.Add("islocal", true);
                hash.Add("space", Space.Self);
                hash.Add("time", 0.3f);
                hash.Add("delay", 0.0f);
                hash.Add("easetype", iTween.EaseType.easeOutExpo);
                iTween.MoveTo(this.gameObject, hash);
			}
            waitTime = 0;
        }
        waitTime++;
    }
}
