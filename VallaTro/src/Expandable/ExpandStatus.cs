/*
 * Four states of an expand or collapse cycle, two moving and two settled.
 */
namespace Expandable;

public enum ExpandStatus
{
	Collapsing,
	Collapsed,
	Expanding,
	Expanded
}
