/*
 * Tests whether the bcc2d rectangles of two objects overlap, placing each by adding its center to
 * tc.position; rotation and scale are not applied.
 */
using UnityEngine;

public static class Extensions
{
	public static bool Overlaps(this BaseClass c1, BaseClass c2)
	{
		float
		left1 = c1.bcc2d.center.x - c1.bcc2d.size.x/2 + c1.tc.position.x,
		bottom1 = c1.bcc2d.center.y - c1.bcc2d.size.y/2 + c1.tc.position.y,
		right1 = c1.bcc2d.center.x + c1.bcc2d.size.x/2 + c1.tc.position.x,
		top1 = c1.bcc2d.center.y + c1.bcc2d.size.y/2 + c1.tc.position.y,
		left2 = c2.bcc2d.center.x - c2.bcc2d.size.x/2 + c2.tc.position.x,
		bottom2 = c2.bcc2d.center.y - c2.bcc2d.size.y/2 + c2.tc.position.y,
		right2 = c2.bcc2d.center.x + c2.bcc2d.size.x/2 + c2.tc.position.x,
		top2 = c2.bcc2d.center.y + c2.bcc2d.size.y/2 + c2.tc.position.y;
		
		// The comparisons are inclusive, so rectangles that only share an edge still count as
		// overlapping.
		if (left1 <= right2 && 
			right1 >= left2 && 
			bottom1 <= top2 && 
			top1 >= bottom2)
		{
			return true;
		}
		
		return false;
	}
}
