/*
 * Data shape for a Facebook profile: id, names and a picture with its URL and silhouette flag.
 */
using UnityEngine;
using Facebook.Unity;


public class MyInfo {
	public string id, first_name, last_name;
	public Picture picture;
	
	public class Picture {
		public PictureInfo data;
		
		public class PictureInfo {
			public string url;
			public bool is_silhouette;
			
			public bool isSilhouette { get { return is_silhouette; } }
		}
	}
}
