/*
 * Rebinding row for a single keyboard key. It shows the localized input name and its key, and
 * disables its button while it waits for a new key. On a pick, it registers a new
 * InputSourceKeyKeyboard that carries over the old source's state, then refreshes and re-enables
 * itself.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BindingKeyKeyboardWidget : ABindingWidget<InputSourceKeyKeyboard>
{
	[SerializeField]
	private Button m_button;
	[SerializeField]
	private TextMeshProUGUI m_keyTitle;
	[SerializeField]
	private TextMeshProUGUI	m_keyValue;

	//---------------------------------------------------------------------
	public override void Inflate()
	{
		// Removing the old listeners first stops a repeated Inflate from adding the click handler
		// twice.
		m_button.onClick.RemoveAllListeners( );
		m_button.onClick.AddListener( OnButtonClick );
		base.Inflate( );
	}

	//---------------------------------------------------------------------
	protected override void Build()
	{
		base.Build();
		UpdateDisplay();
	}
	//---------------------------------------------------------------------
	private void OnButtonClick( )
	{
		// The button stays disabled until Deselect, which the controls screen calls on every
		// refresh.
		m_button.interactable = false;

		OnBindingClicked?.Invoke( this );
	}
	//---------------------------------------------------------------------
	public override void OnKeyChoosen( KeyCode a_keyCode )
	{
		InputSourceKeyKeyboard newSource = new();
		newSource.m_keyCode = a_keyCode;
		// Copies the state of the previous source into the new one so that only the key changes.
		newSource.SetState( m_inputSource.GetState() );
		RegisterInput( newSource );
		UpdateDisplay();
		Deselect();
	}
	//---------------------------------------------------------------------
	public override void UpdateDisplay( )
	{
		m_keyTitle.text = LocalizationUtils.GetTranslation( m_inputType.name,"" );
		// The default KeyCode marks an unbound key and is shown as a dash.
		if( m_inputSource.m_keyCode == default(KeyCode) )
		{
			m_keyValue.text = "-";
			return;
		}
		m_keyValue.text = m_inputSource.m_keyCode.ToString( );
	}
	//---------------------------------------------------------------------
	public override bool VerifyKey( KeyCode a_keyCode )
	{
		// False means this row already uses the key.
		return !( m_inputSource.m_keyCode == a_keyCode );
	}
	//---------------------------------------------------------------------
	public override void Deselect( )
	{
		m_button.interactable = true;
	}
}
