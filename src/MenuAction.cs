/*
 * Button handlers that advance Ctx to the next level and reload the cube scene, reload it to
 * retry, go to the menu scene, or open an external share page in the browser.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// MenuAction
public class MenuAction : MonoBehaviour {

  public void OnNextLevel(){
    Ctx.instance.nextLevel();
    SceneManager.LoadScene("cube");
  }

  public void OnMenu(){
    SceneManager.LoadScene("menu");
  } 

  public void OnRetry(){
    SceneManager.LoadScene("cube");
  } 

  public void OpenFacebook(){
    Application.OpenURL("https://www.facebook.com/sharer.php?u=games.example/cube.html");
  }
}
