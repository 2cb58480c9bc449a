/*
 * Sends every configured achievement ID to the AchievementManager when Report is called, and does
 * nothing for any of them when no AchievementManager is registered.
 */
using Common.Managers;
using UnityEngine;

public class AchievementReporter : MonoBehaviour
{
    public AchievementConfig[] configs;

    [System.Serializable]
    public class AchievementConfig{
        public string commonAchievementID;
    }

    public void Report(){
        foreach(var conf in configs){
            Report(conf.commonAchievementID);
        }
        
    }

    private static void Report(string id){
        if(Manager.Contains<AchievementManager>()){
            Manager.Get<AchievementManager>().Report(id);
        }
    }
}
