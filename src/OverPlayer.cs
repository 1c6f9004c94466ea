/*
 * Fills one ranking card with name, score and rank, and loads the head image stored under the
 * persistent data folder in a file named after the player id.
 */
using UnityEngine;

public class OverPlayer : MonoBehaviour
{
    public UILabel nameText;
    public UILabel scoreText;
    public UILabel rankText;
    public UITexture headImgTexture;

    public void SetUp(string name, string score, string rank, string playerId)
    {
        nameText.text = name;
        scoreText.text = score;
        rankText.text = rank;

        string filepath = Application.persistentDataPath + "/" + playerId;

        LoadImgs.LoadPersistentDataPathImg("head", filepath, headImgTexture);
    }
}
