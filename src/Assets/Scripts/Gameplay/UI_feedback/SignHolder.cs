/*
 * Tracks the one sign a holder shows in a SignsController: SetSign swaps it, passing null just
 * clears it, and Instance looks the widget up by id on each access.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SignHolder
{
	public SignsController Controller { get; private set; }
	private string m_currentId = "-1";

	public SignWidget Instance { get { return Controller.GetSignInstance(m_currentId); } }

	public SignHolder(SignsController a_controller)
	{
		Controller = a_controller;
	}

	//------------------------------------------------------------------
	public void SetSign(SignWidget a_model)
	{
		Controller.Unregister(m_currentId);
		m_currentId = "-1";
		if (a_model != null)
		{
			m_currentId = Controller.Register(a_model, Controller.transform);
		}
	}
}
