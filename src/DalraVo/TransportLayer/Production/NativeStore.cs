/*
 * Opens a given store URL through Unity's Application.OpenURL.
 */
using UnityEngine;

namespace DalraVo.TransportLayer.Production
{
	public class NativeStore:INativeStore {

		public NativeStore()
		{
			
		}

		public void OpenStore(string url)
		{
	        Application.OpenURL(url);
		}
	}
}
