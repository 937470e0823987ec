/*
 * Before the first scene loads, outside batch mode, creates one persistent SyvotixOnline object
 * carrying this component and exposes string-argument entry points. ConnectOnline always publishes
 * a fixed rejection, while OpenOnlineMenu and DisconnectOnline hand off to OnlineClientMenu. Join
 * replaces any active PassiveOnlineView and reports its status through Publish.
 */
using UnityEngine;
namespace Syvotix{public sealed class OnlineBrowserEntry:MonoBehaviour{[System.Serializable] private sealed class Request{public string ticket,webSocketUrl,roomId,contentVersion;public uint generation;public int protocol;} [System.Serializable] private sealed class StatusMessage{public string state,message;} [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)] private static void Initialize(){if(Application.isBatchMode)return;GameObject go=new GameObject("SyvotixOnline");Object.DontDestroyOnLoad(go);go.AddComponent<OnlineBrowserEntry>();}public void ConnectOnline(string payload){Publish("rejected","В 0.5.0 выберите Интернет и подтвердите свои устройства.");}public void OpenOnlineMenu(string ignored){OnlineClientMenu.Open();}
 System.Collections.IEnumerator Join(Request request){
    // Waits one frame after closing the previous view before opening the new one.
    if(activeView){activeView.Close();activeView=null;yield return null;}
    // A "Connected" status maps to state connected; any other message maps to disconnected and is
    // passed through as the text.
    try{activeView=PassiveOnlineView.Open(request.webSocketUrl,request.ticket,request.contentVersion);activeView.Status+=message=>Publish(message=="Connected"?"connected":"disconnected",message=="Connected"?"Подключено":message);Publish("connecting","Подключение к комнате");}
    catch(System.Exception){Publish("failed","Не удалось открыть онлайн игру");}
    finally{joining=false;request.ticket=null;}
 }private PassiveOnlineView activeView;private bool joining;
/// <summary>
/// Also runs with no active view: the menu is still closed and "closed" is still published.
/// </summary>
public void DisconnectOnline(string ignored){OnlineClientMenu.CloseFromBrowser();if(activeView){activeView.Close();activeView=null;}Publish("closed","Отключено");}
private static void Publish(string state,string message){}}
}
