/*
 * Creates one copy of the menu UI prefab when this object wakes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuSceneLoader : MonoBehaviour
{
    public GameObject menuUI;
    private GameObject m_Go;


    private void Awake()
    {
        if (m_Go == null)
        {
            m_Go = Instantiate(menuUI);
        }

    }
}
