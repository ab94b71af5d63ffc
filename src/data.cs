/*
 * Builds each static data table once at startup and exposes them through the static ins, so other
 * code reads them as data.ins.quest and the like. Tables wired in the scene are plain fields. The
 * rest are properties with private setters, so only this Awake assigns them. Each of those is
 * created and then filled by its Load, LoadAll or Set_Dic call before the next one starts. Code
 * that reads a table from another object's Awake may find ins or the table still null, since Unity
 * does not fix the Awake order across objects.
 */
using UnityEngine;

/// <summary>
/// Holds every static game data loader. The loaders read Resources in Awake, before any player
/// data loads; setting, farm, sprite.list and rank_unlock_info are wired in the scene.
/// </summary>
public class data : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; every table is reached through it.
    /// </summary>
    public static data ins;

    public data_setting setting;
    public data_farm farm;
    public data_sprite sprite = new data_sprite();
    public data_rank_unlock_info_holder rank_unlock_info;

    public data_item item { get; private set; }
    public data_mastery mastery { get; private set; }
    public data_place place { get; private set; }
    public data_quest quest { get; private set; }
    public data_record record { get; private set; }
    public data_relic relic { get; private set; }
    public data_skill skill { get; private set; }
    public data_skin skin { get; private set; }
    public data_tutorial tutorial { get; private set; }
    public data_npc npc { get; private set; }

    /// <summary>
    /// The currency table is reached as data.ins.currecny, under this name as it stands.
    /// </summary>
    public data_currency currecny { get; private set; }
    public data_fish fish { get; private set; }
    public data_iap iap { get; private set; }
    public data_hidden hidden { get; private set; }
    public data_cutscene cutscene { get; private set; }
    public data_craft craft { get; private set; }
    public data_enhance enhance { get; private set; }

    void Awake()
    {
        if (ins == null)
        {
            ins = this;
        }
        else
        {
            Destroy(this);
        }

        // Each table is created and filled before the next line runs, so a table read from this
        // method before its own line would still be null.
        item = new data_item();
        item.Load();

        mastery = new data_mastery();
        mastery.Set_Dic();

        place = new data_place();
        place.Set_Dic();

        quest = new data_quest();
        quest.Set_Dic();

        record = new data_record();
        record.Set_Dic();

        relic = new data_relic();
        relic.LoadAll();

        skill = new data_skill();
        skill.Set_Dic();

        // Skins load on first access.
        skin = new data_skin();

        tutorial = new data_tutorial();
        tutorial.Set_Dic();

        npc = new data_npc();
        npc.Set_Dic();

        currecny = new data_currency();
        currecny.Set_Dic();

        fish = new data_fish();
        fish.Set_Dic();

        iap = new data_iap();
        iap.Load();

        hidden = new data_hidden();
        hidden.Load();

        cutscene = new data_cutscene();
        cutscene.Load();

        craft = new data_craft();
        craft.Load();

        enhance = new data_enhance();
        enhance.Load();

        // The sprite list comes from the scene, so its dictionary is built last.
        sprite.Set_Dic();
    }
}
