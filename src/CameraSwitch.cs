/*
 * Cycles through a set of objects, keeping only one active and showing its name in a UI text;
 * NextCamera steps forward and wraps to the first after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSwitch : MonoBehaviour {

	public GameObject[] objects;
	public Text text;

	private int m_CurrentActiveObject;

	private void OnEnable()
	{
		text.text = objects[m_CurrentActiveObject].name;
	}

	public void NextCamera() {				
		int nextactiveobject = m_CurrentActiveObject + 1 >= objects.Length ? 0 : m_CurrentActiveObject + 1;

		for(int i = 0; i < objects.Length; i++) {
			objects[i].SetActive(i == nextactiveobject);
		}

		m_CurrentActiveObject = nextactiveobject;
		text.text = objects[m_CurrentActiveObject].name;
	}
}
