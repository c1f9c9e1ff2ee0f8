/*
 * Fills a board of highscore rows for one game mode, either from the global daily or all-time list
 * or from the player's friends. Init picks the source and records the mode. Results come back
 * through OnHighscoreLoaded for a whole list, or one friend at a time through
 * OnFacebookFriendLoaded; both drop results for another mode or while the panel is inactive. Every
 * row is a clone of the Prefab template, parented beside it and kept in Entries, which SetDaily
 * empties before a reload.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class HighscorePanel : MonoBehaviour
{
    /// <summary>
    /// Vertical spacing between rows in anchored units: row 0 sits at the template position, and
    /// row 3 sits 165 below it.
    /// </summary>
    const float offsetPerEntry = 55;
    public GameObject DailyButton;
    public GameObject AlltimeButton;
    public HighscorePanelEntry Prefab;
    public List<HighscorePanelEntry> Entries;
    public GameObject LoadingIcon;

    private GameMode selectedMode;
    /// <summary>
    /// True while the panel shows friends' scores; it decides whether per-friend results are
    /// accepted and whether the last row gets prompts.
    /// </summary>
    private bool facebook;

    /// <summary>
    /// Subscribed in Awake and removed in OnDestroy, with any wait for the friends list, so the
    /// static events never call into a destroyed panel.
    /// </summary>
    public void Awake()
    {
        GlobalHighscores.OnNewFriendHighscoreDownloaded += OnFacebookFriendLoaded;
    }

    public void OnDestroy()
    {
        GlobalHighscores.OnNewFriendHighscoreDownloaded -= OnFacebookFriendLoaded;
        FriendsWrapper.OnBRAVAFENFriendsLoaded -= OnBRAVAFENFriendsLoaded;
    }

    public void SetDaily(bool daily)
    {
        // Returns early when the flag is unchanged, so tapping the already selected button keeps
        // the current rows instead of rebuilding them.
        if (daily == GlobalHighscores.IsDaily)
            return;
        
        GlobalHighscores.IsDaily = daily;

        foreach (var entry in Entries)
            Destroy(entry.gameObject);

        Entries.Clear();

        // Init is called without isFacebook, so switching between daily and all-time always
        // reloads the global list.
        Init(selectedMode);
    }

    private void SetDailyButtonInfo()
    {
        if (GlobalHighscores.IsDaily)
        {
            DailyButton.transform.localScale = Vector3.one * 1.11f;
            AlltimeButton.transform.localScale = Vector3.one * 0.88f;
        }
        else
        {
            AlltimeButton.transform.localScale = Vector3.one * 1.11f;
            DailyButton.transform.localScale = Vector3.one * 0.88f;
        }
    }

    public void Init(GameMode mode, bool isFacebook = false)
    {
        facebook = isFacebook;
        // The template stays hidden; clones copy its inactive state and are only switched on after
        // their Init has filled them.
        Prefab.gameObject.SetActive(false);

        selectedMode = mode;
        LoadingIcon.SetActive(true);
        // A wait for the friends list from an earlier Init is dropped, so it cannot load into this one.
        FriendsWrapper.OnBRAVAFENFriendsLoaded -= OnBRAVAFENFriendsLoaded;

        if (isFacebook)
        {
            // If friends are not loaded yet, loading waits for the event; OnBRAVAFENFriendsLoaded
            // unsubscribes so it runs only once.
            if (FriendsWrapper.BRAVAFENFriendInitiated)
            {
                LoadFB(); 
            }
            else
            {
                FriendsWrapper.OnBRAVAFENFriendsLoaded += OnBRAVAFENFriendsLoaded;    
            }

            DailyButton.SetActive(false);
            AlltimeButton.SetActive(false);

        }
        else
        {
            GlobalHighscores.TryFill(mode, OnHighscoreLoaded);
            DailyButton.SetActive(true);
            AlltimeButton.SetActive(true);
            SetDailyButtonInfo();
        }
    }

    public void OnBRAVAFENFriendsLoaded()
    {
        FriendsWrapper.OnBRAVAFENFriendsLoaded -= OnBRAVAFENFriendsLoaded;
        LoadFB();
    }

    public void LoadFB()
    {
        // Reads selectedMode when it runs, so a load deferred until the friends event uses the
        // mode of the latest Init.
        GlobalHighscores.FillFacebookHighscores(selectedMode, OnHighscoreLoaded);
    }

    public void OnFacebookFriendLoaded(long userId)
    {
        if (!facebook || !gameObject.activeSelf)
            return;

        // FacebookHighscores is keyed by user id and then by mode; a friend with no score for the
        // shown mode adds no row.
        if (!GlobalHighscores.FacebookHighscores.ContainsKey(userId)
            || !GlobalHighscores.FacebookHighscores[userId].ContainsKey(selectedMode))
            return;

        OnFacebookFriendHighscoreLoaded(selectedMode, GlobalHighscores.FacebookHighscores[userId][selectedMode]);
    }

    public void OnFacebookFriendHighscoreLoaded(GameMode mode, GlobalHighscores.HighscoreContainer highscore)
    {
        if (!gameObject.activeSelf || mode != selectedMode)
            return;

        LoadingIcon.SetActive(false);

        GameObject entryGameObject = GameObject.Instantiate(Prefab.gameObject);
        HighscorePanelEntry entry = entryGameObject.GetComponent<HighscorePanelEntry>();
        
        RectTransform rt = entryGameObject.GetComponent<RectTransform>();
        rt.SetParent(Prefab.transform.parent);
        rt.localScale = Vector2.one;
        rt.localRotation = Quaternion.identity;
        
        // The rank given here is provisional; Sort renumbers every row by score straight after.
        entry.Init(Entries.Count + 1, highscore, isFacebook: true, ownsGameMode: BRAVAFENStoreWrapper.OwnsGameMode(mode));
        Entries.Add(entry);
        
        entryGameObject.SetActive(true);

        // Keeps at most five friend rows. With six rows scoring 10, 40, 20, 30, 50 and 25, the
        // strict comparison picks the row with 10; among equal lowest scores, the first one in
        // Entries is removed.
        if (Entries.Count > 5)
        {
            HighscorePanelEntry min = null;
            foreach (var entry2 in Entries)
            {
                if (min == null || min.GetScore() > entry2.GetScore())
                    min = entry2;
            }

            Entries.Remove(min);
            Destroy(min.gameObject);
        }

        Sort();
    }

    private void Sort()
    {
        // CompareEntries puts higher scores first, and List.Sort is not stable, so rows with equal
        // scores may swap places between sorts.
        Entries.Sort(CompareEntries);

        for (int i = 0; i < Entries.Count; i++)
        {
            HighscorePanelEntry entry = Entries[i];
            
            entry.Number.text = string.Empty + (i + 1);
        }

        Vector3 templatePosition = Prefab.GetComponent<RectTransform>().anchoredPosition3D;
        for (int i = 0; i < Entries.Count; i++)
        {
            RectTransform rt = Entries[i].GetComponent<RectTransform>();
            // Rows are placed by list index after sorting, so index 2 lands 110 units below the
            // template.
            rt.anchoredPosition3D = templatePosition + Vector3.down * i * offsetPerEntry;
        }
    }

    private int CompareEntries(HighscorePanelEntry a, HighscorePanelEntry b)
    {
        float aScore = a.GetScore();
        float bScore = b.GetScore();

        if (aScore > bScore)
            return -1;
        else if (bScore > aScore)
            return 1;
        else
            return 0;
    }

    private void OnHighscoreLoaded(GameMode mode, List<GlobalHighscores.HighscoreContainer> highscores)
    {
        if (!gameObject.activeSelf || mode != selectedMode)
            return;

        LoadingIcon.SetActive(false);

        // Rows keep the order of the list passed in; this method does not sort, so the ranks rely
        // on that order.
        Vector3 templatePosition = Prefab.GetComponent<RectTransform>().anchoredPosition3D;
        float yOffset = 0;
        int number = 1;

        bool ownsGameMode = BRAVAFENStoreWrapper.OwnsGameMode(mode);
        foreach (var highscore in highscores)
        {
            GameObject entryGameObject = GameObject.Instantiate(Prefab.gameObject);
            HighscorePanelEntry entry = entryGameObject.GetComponent<HighscorePanelEntry>();

            RectTransform rt = entryGameObject.GetComponent<RectTransform>();
            rt.SetParent(Prefab.transform.parent);
            rt.localScale = Vector2.one;
            rt.localRotation = Quaternion.identity;
            
            rt.anchoredPosition3D = templatePosition + Vector3.down * yOffset;
            yOffset += offsetPerEntry;
            entry.Init(number, highscore, isFacebook: facebook, ownsGameMode: ownsGameMode);
            number++;
            Entries.Add(entry);
            
            entryGameObject.SetActive(true);
        }

        // Only the bottom row of a global list gets the first-time challenge and view prompts; the
        // count check skips an empty list.
        if (!facebook && Entries.Count > 0)
        {
            Entries[Entries.Count - 1].SetAsLast();
        }
    }
}
