/*
 * Plays an image sequence on a UI Image by swapping sprites from a coroutine. Start finds or adds
 * the Image, checks the sprite array, derives the per-frame delay from the total time and frame
 * count, then starts playback; an empty array disables the component instead. StartAnimation
 * restarts from frame 0, OnDisable stops playback, and inspector edits during play recompute the
 * delay and restart.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FrameAnimation : MonoBehaviour
{
    [Header("动画设置")]
    [SerializeField] private Sprite[] frameSprites; // 存储125个序列帧图片
    [SerializeField] private float totalTime = 5f; // 动画总时间5秒
    [SerializeField] private bool loop = true; // 是否循环播放
    
    private Image img;
    private int totalFrames;
    private float frameInterval;
    private Coroutine animationCoroutine;
    
    void Start()
    {
        InitializeComponents();
        ValidateFrameData();
        // ValidateFrameData turns the component off for a missing or empty array; returning here
        // avoids dividing by zero frames.
        if (!enabled) return;
        CalculateFrameInterval();
        StartAnimation();
    }
    
    void InitializeComponents()
    {
        // 获取父物体上的Image组件
        img = GetComponent<Image>();
        if (img == null)
        {
            img = gameObject.AddComponent<Image>();
        }
    }
    
    void ValidateFrameData()
    {
        if (frameSprites == null || frameSprites.Length == 0)
        {
            Debug.LogError("请分配序列帧图片！");
            enabled = false;
            return;
        }
        
        totalFrames = frameSprites.Length;
        
        if (totalFrames != 125)
        {
            Debug.LogWarning("建议使用125帧获得精确时长，当前帧数：" + totalFrames);
        }
    }
    
    void CalculateFrameInterval()
    {
        // Example: 5 seconds over 125 frames gives 0.04 seconds per frame.
        frameInterval = totalTime / totalFrames;
    }
    
    public void StartAnimation()
    {
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }
        animationCoroutine = StartCoroutine(PlayAnimation());
    }
    
    IEnumerator PlayAnimation()
    {
        int currentFrame = 0;
        
        // Without loop the index wraps to 0 after the last frame and the loop ends, leaving the
        // last sprite shown; with loop it never exits.
        do
        {
            // 更新图片精灵
            img.sprite = frameSprites[currentFrame];
            
            // 等待帧间隔时间
            yield return new WaitForSeconds(frameInterval);
            
            // 移动到下一帧
            currentFrame = (currentFrame + 1) % totalFrames;
            
        } while (loop || currentFrame != 0); // 如果不循环，播放一轮后停止
        
        // Reached only when a non-looping run finishes, so OnValidate then no longer restarts it.
        animationCoroutine = null;
    }
    
    void OnDisable()
    {
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
            animationCoroutine = null;
        }
    }
    
    // 在Inspector中修改参数时重新开始动画
    void OnValidate()
    {
        // Restarts only while a coroutine is running, so edits outside play mode or after a
        // finished run do nothing.
        if (Application.isPlaying && animationCoroutine != null)
        {
            CalculateFrameInterval();
            StartAnimation();
        }
    }
}
