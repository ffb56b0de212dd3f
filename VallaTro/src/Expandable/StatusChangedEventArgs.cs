/*
 * Carries the ExpandStatus reported with a status-change event, fixed at construction.
 */
using System;

namespace Expandable;

public sealed class StatusChangedEventArgs : EventArgs
{
	public StatusChangedEventArgs(ExpandStatus status)
	{
		Status = status;
	}

	public ExpandStatus Status { get; }
}
