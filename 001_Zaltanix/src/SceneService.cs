/*
 * Plain class with one public integer field, bound as a Zenject singleton.
 */
using UnityEngine;
public class SceneService {
    public int testNumber;
	public SceneService(){

	}
}
