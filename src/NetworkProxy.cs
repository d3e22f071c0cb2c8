using UnityEngine;
public class NetworkProxy : MonoBehaviour
{
    PhotonView _pv;
    // Start is called before the first frame update
    void Start()
    {
        _pv = GetComponent<PhotonView>();
    }

    // Update is called once per frame
    void Update()
    {
            
    }

    public void DoneLoading()
    {
        if (!GameData.GetInstance().Singleplayer)
            _pv.RPC("DoneLoadingRPC", PhotonTargets.All, PhotonNetwork.player.UserId);
    }

    [PunRPC]
    public void DoneLoadingRPC(string userID)
    {
        if (!InGameManager.instance.DoneLoadingPlayers.Contains(userID))
            InGameManager.instance.DoneLoadingPlayers.Add(userID);
    }
}
