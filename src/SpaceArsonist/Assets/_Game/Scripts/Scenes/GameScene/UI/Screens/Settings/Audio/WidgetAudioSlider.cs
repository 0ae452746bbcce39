/*
 * Ties one Slider to the audio channel set in the inspector. Moving the slider reports the channel
 * and the new value to the callback given to Inflate, and UpdateDisplay loads the stored volume
 * back into the slider.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WidgetAudioSlider : MonoBehaviour
{
	[SerializeField]
	private ScreenSettingsAudioController.EAudioType m_type	= ScreenSettingsAudioController.EAudioType.None;
	[SerializeField]
	private Slider m_slider;
	
	internal Action<ScreenSettingsAudioController.EAudioType,float> m_onValueChanged;
	//-----------------------------------------------------------------------
	public void Inflate( Action<ScreenSettingsAudioController.EAudioType,float> a_onValueChanged )
	{
		m_onValueChanged = a_onValueChanged;
		m_slider.onValueChanged.AddListener( (float value) => { a_onValueChanged.Invoke(m_type, value );} );
		UpdateDisplay();
	}

	public void UpdateDisplay()
	{
		m_slider.value = ScreenSettingsAudioController.GetVolumeInfo(m_type).Volume;
	}
}
