/*
 * Groups summary stat items in insertion order; AddItem appends without null or duplicate checks.
 */
using System.Collections.Generic;

namespace WellaRia.ValueObjects
{
	public class SummaryStatsGroup
	{
		public void AddItem(SummaryStatsItem item)
		{
			Items.Add(item);
		}

		public List<SummaryStatsItem> Items { get; private set; } = new List<SummaryStatsItem>();
	}
}
