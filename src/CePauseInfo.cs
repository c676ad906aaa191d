/*
 * Holds an owner string and three boolean flags, with no behaviour of its own.
 */
using UnityEngine;

public class CePauseInfo
{
	public string m_owner;
	public bool m_stop_input;
	public bool m_stop_ani;
	public bool m_include_ui;
}
