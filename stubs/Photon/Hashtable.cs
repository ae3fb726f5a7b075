// Stands in for the Photon client library's ExitGames.Client.Photon.Hashtable: a dictionary where a missing key reads as null.
using System.Collections.Generic;

namespace ExitGames.Client.Photon {
	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] {
			get { object value; return key != null && TryGetValue(key, out value) ? value : null; }
			set { base[key] = value; }
		}

		// Merges changes in; a null value removes its key (as property updates do).
		internal void Merge(Hashtable changes) {
			if (changes == null) return;
			foreach (KeyValuePair<object, object> kv in changes) {
				if (kv.Value == null) Remove(kv.Key);
				else base[kv.Key] = kv.Value;
			}
		}
	}
}
