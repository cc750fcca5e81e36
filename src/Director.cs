/*
 * Keeps a stack of scene names, with index 0 as the current scene, and changes it together with
 * Unity's SceneManager. Replace swaps the top entry and loads the scene on its own, push adds an
 * entry and loads additively, and pop drops the top entry and unloads that scene. All of it goes
 * through one shared instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Director {
    
    public System.Collections.Generic.List<String> sceneList;
    /// <summary>
    /// Created when the type initialises, so SharedDirector never returns null.
    /// </summary>
    private static Director _singleton = new Director();
    public class MenuSceneConfig{
        public bool fadeIn = true;
    }
    public Director.MenuSceneConfig menuSceneConfig;
    
    /// <summary>
    /// Seeds the stack with the launch scene, so the first replace has an entry at index 0 to
    /// remove.
    /// </summary>
    public Director() {
        var list = new List<String>();
        list.Add("LaunchScene");
        sceneList = list;
        menuSceneConfig = new MenuSceneConfig();
    }
    
    public static Director SharedDirector() {
        return _singleton;
    }
    
    public static void replaceScene(string sceneName) {
        Debug.Log("Director=> load Scene:"+sceneName);
        
        AudioPlayer.current.stopSound();
        
        // Needs at least one entry, because RemoveAt(0) throws on an empty list.
        _singleton.sceneList.RemoveAt(0);
        _singleton.sceneList.Insert(0, sceneName);
        SceneManager.LoadScene(sceneName);
    }
    
    public static void pushScene(string sceneName) {
        AudioPlayer.current.stopSound();
        _singleton.sceneList.Insert(0, sceneName);
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
    }
    
    public static void popScene(String sceneName) {
        AudioPlayer.current.stopSound();
        _singleton.sceneList.RemoveAt(0);
        SceneManager.UnloadSceneAsync(sceneName);
    }
    
    public static void replaceSceneAsync(string sceneName, bool fade = false){
		
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
		if(fade){

			// Loading goes on in the background, but the scene is not switched in until the
			// fader's fade-out callback sets this back to true.
			operation.allowSceneActivation = false;
			
			SceneFader sceneFader = CommonUI.createUI<SceneFader>(null, null);
			
			sceneFader.fadeOut(
				()=>{
					_singleton.sceneList.RemoveAt(0);
					_singleton.sceneList.Insert(0, sceneName);
					operation.allowSceneActivation = true;
				}
			);
			
			
			
		}
		else{
			// Without a fade the stack is updated at once, while the scene activates whenever
			// loading finishes.
			_singleton.sceneList.RemoveAt(0);
			_singleton.sceneList.Insert(0, sceneName);
		}
    }
}
