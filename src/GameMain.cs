using UnityEngine;

public class GameMain : MonoBehaviour
{
    #region 单例
     private static GameMain m_single;
     static public GameMain GetSingle()
     {
         if (m_single == null)
             m_single = GameObject.FindObjectOfType<GameMain>();

         return m_single;
     }
    #endregion

    // Use this for initialization
    void Start ()
    {
   
    }
	
	// Update is called once per frame
	void Update ()
    {
      
    }
}
