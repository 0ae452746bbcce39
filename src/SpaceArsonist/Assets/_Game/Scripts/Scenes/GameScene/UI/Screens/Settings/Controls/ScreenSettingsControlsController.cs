/*
 * Controls settings tab. At init it builds one rebinding widget for each input binding flagged
 * both Build and RebindActive, using the prefab whose binding type matches the binding's input
 * source type. Clicking a widget opens a key-capture popup, and the captured key goes to
 * VerifyBinding, which checks it against every other widget and asks what to do on a conflict.
 * While the screen is enabled, the controls settings' changed and saved events refresh the widgets
 * and the Apply button. Apply saves through the input manager, while Cancel and OnBack reset it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenSettingsControlsController : Screen
{
	[SerializeField]
	private Button buttonApply;

	[SerializeField]
	private List<ABindingWidget> m_bindingModels	= new List<ABindingWidget>();
	
	List< ABindingWidget > m_widgets				= new List<ABindingWidget>();

	[SerializeField]
	private BindKeyPopInController m_bindKeyPopinController;
	[SerializeField]
	private BindKeyPopAlreadyUsedInController m_bindKeyAlreadyInUsedPopinController;
	[SerializeField]
	private Transform 	m_root;

	//---------------------------------------------------------------------
	protected override void Init( )
	{
		base.Init( );

		for(int i = m_root.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(m_root.GetChild(i).gameObject);
		}

		m_widgets.Clear();

		foreach(InputBinding binding in Core.InputManager.GetAllBindings())
		{
			// A binding must have both the Build and RebindActive flags to be listed.
			if( binding.inputType.options.HasFlag( EInpuOption.Build ) == false )
				continue;

			if( binding.inputType.options.HasFlag( EInpuOption.RebindActive ) == false )
				continue;

			ABindingWidget model = GetWidgetModel(binding.inputSource.GetType());
			if(model != null)
			{
				
				ABindingWidget instance = Instantiate(model, m_root);
				instance.Inflate(binding);
				instance.OnBindingClicked = OnBindingClicked;
				m_widgets.Add(instance);
			}
		}
	}
    //---------------------------------------------------------------------
    private void UpdateDisplay()
    {
		foreach( ABindingWidget widget in m_widgets )
		{
			widget.UpdateDisplay();
			// Every refresh also re-enables each widget's button, which ends any pending key pick.
			widget.Deselect();
		}

		buttonApply.interactable = Core.GameSettings.Controls.HasUnsavedChanges;
    }

	//---------------------------------------------------
	private void OnEnable()
	{
		Core.GameSettings.Controls.OnSettingsChanged += UpdateDisplay;
		Core.GameSettings.Controls.OnSettingsSaved += UpdateDisplay;
		UpdateDisplay();
	}
	//---------------------------------------------------
	private void OnDisable()
	{
		Core.GameSettings.Controls.OnSettingsChanged -= UpdateDisplay;
		Core.GameSettings.Controls.OnSettingsSaved -= UpdateDisplay;
	}
	
	//---------------------------------------------------------------------
	public ABindingWidget GetWidgetModel(System.Type a_type)
	{
		// Returns the first prefab whose binding type equals the source type exactly; subclasses
		// do not match.
		return m_bindingModels.Find(x => x.GetBindingType() == a_type );
	}

	//---------------------------------------------------------------------
	private void DeselectAll( List< ABindingWidget > a_exceptions = null )
	{
		for( int i = 0; i < m_widgets.Count; i++ )
		{
			if( a_exceptions == null || !a_exceptions.Contains( m_widgets[i] ) )
			{
				m_widgets[i].Deselect();
			}
		}
	}
	//---------------------------------------------------------------------
	private void OnBindingClicked( ABindingWidget a_widget )
	{
		// Cancelling the capture popup refreshes the display, which re-enables the button of the
		// widget that was clicked.
		Interface.UIService.Show<BindKeyPopInController>( m_bindKeyPopinController ).Inflate( (KeyCode keycode) => {
			Interface.UIService.Back();
			VerifyBinding( a_widget, keycode );
		}, ()=>
		{
			Interface.UIService.Back();
			UpdateDisplay();
		});
	}

	//---------------------------------------------------------------------
	private void VerifyBinding( ABindingWidget a_widget , KeyCode a_keycode	)
	{
		bool used = false;

		for( int i = 0; i < m_widgets.Count; i++ )
		{
			ABindingWidget widget = m_widgets[i];

			// VerifyKey returns false when that widget already uses the key.
			if( widget != a_widget && widget.VerifyKey( a_keycode ) == false )
			{
				used = true;
				Interface.UIService.Show< BindKeyPopAlreadyUsedInController >( m_bindKeyAlreadyInUsedPopinController ).Inflate((int choice ) => {
					// Choice 1 takes the key away from the other widget, resetting it to the
					// default KeyCode, and gives it to the clicked widget; any other choice leaves
					// both bindings as they were.
					if( choice == 1 )
					{
						widget.OnKeyChoosen(default(KeyCode));
						a_widget.OnKeyChoosen(a_keycode);
						UpdateDisplay();
					}
					Interface.UIService.Back();
					DeselectAll();
				}, widget.m_inputType.name ) ;
			}
		}

		// No conflict, so the key is assigned directly.
		if( !used )
		{
			a_widget.OnKeyChoosen(a_keycode);
			UpdateDisplay();
		}
	}
	//---------------------------------------------------------------------
	public void OnBack()
	{
		// Discards unsaved rebinds before going back.
		Core.InputManager.Reset();
		Interface.UIService.Back(); 
	}
	//---------------------------------------------------------------------
	public void Cancel()
	{
		Core.InputManager.Reset();
		UpdateDisplay();
	}
	//---------------------------------------------------------------------
	public void RestoreDefault()
	{
		Core.InputManager.RestoreDefault();
		UpdateDisplay();
	}
	//---------------------------------------------------------------------
	public void Apply()
	{
		Core.InputManager.Save();
	}

	//---------------------------------------------------------------------
	public override void Show( )
    {
		base.Show( );
    }
	//---------------------------------------------------------------------
	public override void Hide( )
	{
		base.Hide();
	}
}
