/*
 * Moves the pool object up after the player, easing toward the player's x position, shaking the
 * cameras and raising a looping sound as the player gets close. Each frame it writes its height to
 * Game.poolPos, which the next Update reads to decide whether to run at all. While the front
 * renderer is off screen, its height follows a separately advanced actualPosition. It closes in
 * quickly once the player gets more than GameSettings.MaxPoolDistance ahead. In tutorial mode, set
 * through SetTutorialMode, it is instead pinned far below the player.
 */
using System;
using System.Collections;
using Thinksquirrel.Utilities;
using UnityEngine;

public class ThePool : MonoBehaviour
{
    private float actualPosition;
    public Renderer frontRenderer;
    private float nextShake;
    public Renderer BGGradient;
    private bool _tutorialMode;
    private float basePoolSpeed = 0.54f;
    public float maxVolume = 0.8f;

    private IEnumerator Start()
    {
        this.nextShake = Time.time;
        this.basePoolSpeed = GameSettings.BasePoolSpeed;
        if (GameSettings.CurrentMode == GameMode.Tutorial)
        {
            // In the tutorial it starts 2000 units lower, and the later poolPos read picks up that
            // lowered height.
            this.transform.Translate(Vector3.down * 2000f);
        }
        Game.poolPos = this.transform.position.y;
        this.actualPosition = this.transform.position.y;
        // Audio setup waits one frame, and the volume starts at 0 so Update can raise it from the
        // distance.
        yield return null;
        audio.clip = AudioManager.GetLooping("DeathPoolloop");
        BGGradient.material.SetColor("_TintColor", Background.Instance.BGGradientColor);
        audio.volume = 0;
        audio.Play();
    }

    public void SetTutorialMode(bool on)
    {
        _tutorialMode = on;
    }

    private void Update()
    {
        // Nothing moves during the first second of game time, nor while the pool sits more than
        // 350 units above the player.
        if (Game.timer < 1f || Game.poolPos > Game.player.transform.position.y + 350f)
        {
            return;
        }
        if (_tutorialMode)
        {
            // Tutorial mode pins the pool 1500 below the player and keeps both height trackers in
            // step, then skips chasing, shaking and audio.
            transform.position = Game.player.transform.position + Vector3.down * 1500.0f;
            Game.poolPos = transform.position.y;
            actualPosition = transform.position.y;
            return;
        }
        // The speed scales with the game speed. With a base of 0.54 and a gameSpeed of 2, the pool
        // climbs 1.08 units per second.
        float poolSpeed = this.basePoolSpeed * Game.gameSpeed;
        this.actualPosition += poolSpeed * Time.deltaTime;
        if (this.frontRenderer.isVisible || GameSettings.CurrentMode == GameMode.NoMistakes)
        {
            this.transform.position = new Vector3(Mathf.Lerp(this.transform.position.x, Game.player.transform.position.x, Time.deltaTime), this.transform.position.y + poolSpeed * Time.deltaTime, 0f);
        }
        else
        {
            // Off screen, the pool jumps to actualPosition but never moves down, because Max keeps
            // the current y when a catch-up has already lifted it higher.
            this.transform.position = new Vector3(Mathf.Lerp(this.transform.position.x, Game.player.transform.position.x, Time.deltaTime), Mathf.Max(this.actualPosition, this.transform.position.y), 0f);
        }
        if (Game.player.transform.position.y - this.transform.position.y < 350f && Time.time > this.nextShake)
        {
            this.nextShake = Time.time + 0.1f;
            // The shake strength runs from 0 at a 350-unit gap to 1 at contact; a 175-unit gap
            // gives 0.5. The nextShake check limits shakes to one every 0.1 seconds.
            float value = Mathf.InverseLerp(350f, 0f, Game.player.transform.position.y - this.transform.position.y);

            if (Settings.CameraShakesEnabled)
            {
                if (GameSettings.CurrentMode == GameMode.NoMistakes)
                {
                    CameraShake.ShakeAll(CameraShake.ShakeType.LocalPosition, Settings.MaxCameraShakesAtOnce, UnityEngine.Random.insideUnitSphere * 0.3f * value, UnityEngine.Random.insideUnitSphere * 0.2f * value, 0.02f, 40f, 35f, 1f, false);
                }
                else
                {
                    CameraShake.ShakeAll(CameraShake.ShakeType.LocalPosition, Settings.MaxCameraShakesAtOnce, UnityEngine.Random.insideUnitSphere * 0.8f * value, UnityEngine.Random.insideUnitSphere * 0.6f * value, 0.1f, 40f, 25f, 1f, false);
                }
            }
        }
        if (Game.player.transform.position.y > this.transform.position.y + GameSettings.MaxPoolDistance)
        {
            // Closes a fifth of the remaining distance per 0.04 seconds of frame time toward
            // MaxPoolDistance below the player.
            this.transform.position = new Vector3(this.transform.position.x, Mathf.Lerp(this.transform.position.y, Game.player.transform.position.y - GameSettings.MaxPoolDistance, Time.deltaTime * 5f), this.transform.position.z);
        }
        Game.poolPos = this.transform.position.y;
        // Volume fades in over a 600-unit gap between the frame centre and the pool. At a 300-unit
        // gap it is half the global volume, and it is capped at maxVolume.
        audio.volume = Mathf.Clamp((Mathf.InverseLerp(600f, 0f, Game.centerOfFrame.y - Game.poolPos)*AudioManager.volume), 0f, maxVolume);
        if (GameSettings.CurrentMode == GameMode.NoMistakes)
        {
            audio.volume *= 0.5f;
        }
        // Pitch and pan are re-rolled every frame.
        audio.pitch = UnityEngine.Random.Range(0.85f, 1.05f);
        audio.pan = UnityEngine.Random.Range(-0.5f, 0.5f);
    }
}
