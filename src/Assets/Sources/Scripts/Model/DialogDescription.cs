/*
 * Holds a dialog's title, body text, yes-only flag and result callback; the strings default to
 * empty and the callback to a no-op.
 */
using UnityEngine;
using System;
using App.Model.Master;

public class DialogDescription
{
	public string title = String.Empty;

	public string text = String.Empty;

	public Action<DialogResult> onComplete = (_) => { };

	public Boolean yesOnly;

	public DialogDescription()
	{
	}
}
