/*
 * Runs the looping tutorial video panel: RestartTutorialVideo1 shows the player and loops it from
 * frame 0, ChangeTutorialTextCoroutine switches the caption between attackString and sprintString
 * as frames pass, and StopTutorialVideo stops the player, hides it and frees unused assets. Awake
 * overwrites the inspector captions, and Start retitles the panel heading and moves an object
 * named background.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
public class TutorialPanel : Panel
{
    public VideoPlayer tutorialPlayer;
    public Text tutorialText;

    public GameObject tutorialImageWeb;

    [TextArea]
    public string attackString;//攻击文本
    [TextArea]
    public string sprintString;//冲刺文本

    public void RestartTutorialVideo()
    {
        // Searches the caption's parent and its active descendants, the parent included, and
        // points every RawImage found there at IAPHandler.video00.
        Transform[] childTra = tutorialText.transform.parent.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childTra.Length; i++)
        {
            Debug.Log("挂载" + childTra[i].name + i);
            if (childTra[i].GetComponent<RawImage>() != null)
            {
                Debug.Log("名字" + childTra[i].name);
                childTra[i].GetComponent<RawImage>().texture = IAPHandler.video00;
            }

        }
    }
    public IEnumerator ChangeTutorialTextCoroutine()
    {
        while (true)
        {
            // Each pass waits for the looping video to wrap back to frame 0 and shows the attack
            // caption. From frame 90 on it shows the sprint caption. The loop never ends, so it
            // runs until it is stopped or the object is disabled.
            yield return new WaitUntil(() => tutorialPlayer.frame == 0);

            tutorialText.text = attackString;
            yield return new WaitUntil(() => tutorialPlayer.frame >= 90);

            tutorialText.text = sprintString;
        }
    }

    public void StopTutorialVideo()
    {
        tutorialPlayer.Stop();
        tutorialPlayer.gameObject.SetActive(false);
        Resources.UnloadUnusedAssets();
    }

    public void Start()
    {
        //改一下某物体文本
        Transform[] childTra = tutorialText.transform.parent.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childTra.Length; i++)
        {
            Debug.Log("教学界面" + childTra[i].name + i);
            if (childTra[i].GetComponent<Text>() != null)
            {
                Debug.Log("文本" + childTra[i].GetComponent<Text>().text);
                if (childTra[i].GetComponent<Text>().text == "HOW TO PLAY?")
                {
                    childTra[i].GetComponent<Text>().text = "游戏教程";
                }

            }

        }

        var background = GameObject.Find("background");
        if(background!=null)
        {
            background.transform.localPosition = new Vector3(0, -20, 0);
        }
    }

    public void Awake()
    {
        attackString = "淘汰敌人升级！\n吃饼干回血！";
        sprintString = "消耗体力冲锋！\n水可以补充体力！";
    }

    public void RestartTutorialVideo1()
    {
        tutorialPlayer.gameObject.SetActive(true);
        tutorialPlayer.isLooping = true;
        tutorialPlayer.Play();
        // Seeks to the start after Play so the caption coroutine sees frame 0.
        tutorialPlayer.frame = 0;
    }

}
