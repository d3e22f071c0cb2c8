/*
 * One fighter of a match (InGameManager.Players: 0 is this device's player, 1 the opponent). It
 * wears a copy of its hero with the hero's items, takes its health, defence and attack from the
 * hero or level stats plus the item stats and set bonus, and keeps its rage, attack, stun and block
 * timers. The effects it shows: AttackEffect while an attack lands, BlockEffect and BlockText when
 * it blocks one, a damage number when it is hit.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class Player : MonoBehaviour
{
    public HealthBar hpBar;
    public RageBar rageBarObj;
    public GameObject AttackEffect;
    public GameObject BlockEffect;
    public ParticleSystem BlockText;
    public DamageController DmgController;
    public NetworkProxy NetworkProxyClient;
    public AnimationManager _animation;

    public float attackDuration = 0.5f;
    public float blockDuration = 0.8f;
    public float blockCooldown = 1.5f;

    [NonSerialized] public float Health;
    [NonSerialized] public float AttackPower;
    [NonSerialized] public float Defence;
    [NonSerialized] public bool isAttacking;
    [NonSerialized] public string playerName = string.Empty;
    [NonSerialized] public string trophies = "0";
    [NonSerialized] public int playerLevel;

    private Hero _hero;
    private List<ItemTemplate> _items = new List<ItemTemplate>();
    private float _attackTimer, _stunTimer, _blockTimer, _blockCooldownTimer;

    public Hero GetHero()
    {
        return _hero;
    }

    // aItems null: the hero wears the items the local player equipped on it.
    public void Setup(Hero aHero, List<ItemTemplate> aItems, string aName, int aLevel, int aTrophies)
    {
        playerName = aName;
        playerLevel = aLevel;
        trophies = aTrophies.ToString();
        if (aHero == null) { return; }

        _hero = Instantiate(aHero, transform);
        if (aItems == null)
        {
            _hero.PlaceItems();
        }
        else
        {
            for (int i = 0; i < aItems.Count; i++)
            {
                ItemObject itemObject = Instantiate(aItems[i].itemObject).GetComponent<ItemObject>();
                if (itemObject == null) { continue; }
                itemObject.template = aItems[i];
                _hero.items.Add(itemObject);
                itemObject.PlaceOnHero(_hero);
            }
            _hero.IdleItems();
        }

        AnimationManager heroAnimation = _hero.anim != null ? _hero.anim : _hero.GetComponent<AnimationManager>();
        if (heroAnimation != null) { _animation = heroAnimation; }
    }

    // aBaseStats: x health, y defence, z attack (as BackendBalancing gives hero and level stats).
    public void SetStats(Vector3 aBaseStats, List<ItemTemplate> aItems)
    {
        _items = aItems;
        Vector3 itemStats = Vector3.zero;
        for (int i = 0; i < aItems.Count; i++)
        {
            itemStats += new Vector3(aItems[i].GetHpValue(), aItems[i].GetDefenceValue(), aItems[i].GetAttackValue());
        }

        Vector3 mod = PlayFabHandler.instance.balancing.GetSetBonus(aItems, _hero != null ? _hero.Id : string.Empty);
        Health = aBaseStats.x + itemStats.x * mod.z;
        Defence = aBaseStats.y + itemStats.y * mod.y;
        AttackPower = aBaseStats.z + itemStats.z * mod.x;
        hpBar.SetMaxHp(Health);
        hpBar.SetHealth(Health);
        rageBarObj.SetRage(0f);
    }

    private void Update()
    {
        _blockTimer -= Time.deltaTime;
        _blockCooldownTimer -= Time.deltaTime;
        if (_stunTimer > 0f)
        {
            _stunTimer -= Time.deltaTime;
            if (_stunTimer <= 0f) { _animation.PlayLoop("Idle"); }
        }
        if (_attackTimer > 0f)
        {
            _attackTimer -= Time.deltaTime;
            if (_attackTimer <= 0f) { AbortAnimation(); }
        }
    }

    public void PlayIntro()
    {
        _animation.Play("Intro");
    }

    // The wind-up: from here until the hit and its recovery the fighter is busy.
    public void StartAttack(int aAttack)
    {
        isAttacking = true;
        _animation.Play(((AnimationEventEnum)aAttack).ToString());
    }

    public void Hit()
    {
        isAttacking = true;
        _attackTimer = attackDuration;
        AttackEffect.SetActive(false);
        AttackEffect.SetActive(true);
    }

    public void AbortAnimation()
    {
        isAttacking = false;
        _attackTimer = 0f;
        AttackEffect.SetActive(false);
        InGameManager.instance.DropQueuedAttacks(this);
        if (!IsStunned()) { _animation.PlayLoop("Idle"); }
    }

    public void Stunned(int aAttack)
    {
        AbortAnimation();
        _blockTimer = 0f;
        _stunTimer = 0.4f + 0.15f * aAttack;
        _animation.Play("Stun");
    }

    public bool IsStunned()
    {
        return _stunTimer > 0f;
    }

    public void StartBlock()
    {
        _blockTimer = blockDuration;
        _blockCooldownTimer = blockCooldown;
        _animation.Play("Block");
    }

    public bool IsBlocking()
    {
        return _blockTimer > 0f;
    }

    public void ShowBlock()
    {
        _animation.Play("Block", 0.5f, 0f);
        BlockEffect.SetActive(false);
        BlockEffect.SetActive(true);
        BlockText.Play();
    }

    public float GetBlockingCooldownNormalized()
    {
        return Mathf.Clamp01(_blockCooldownTimer / blockCooldown);
    }

    public void TakeDamage(int aDamage)
    {
        Health = Mathf.Max(0f, Health - aDamage);
        hpBar.SetHealth(Health);
        DmgController.SpawnDamageNumber(aDamage.ToString(), _animation.transform.position);
    }

    public void AddRage(float aRage)
    {
        rageBarObj.SetRage(Mathf.Min(100f, rageBarObj.Rage + aRage));
    }

    public void EndMatch(bool aWon)
    {
        AbortAnimation();
        _animation.PlayLoop(aWon ? "Victory" : "Defeat");
    }

    // The rage attack of the equipped weapon: the attack whose name ends in the weapon's kind
    // (Attack7_Dagger for DaggersItem), Attack3 without a weapon of a known kind. Names are compared
    // by their consonants, so spellings such as BamboStick and BambooStick meet.
    public int GetAttackIDFromEquipedItem()
    {
        for (int i = 0; i < _items.Count; i++)
        {
            if (_items[i].type != ItemTemplate.ItemType.Weapon) { continue; }
            for (var attack = AnimationEventEnum.Attack4_BamboStick; attack <= AnimationEventEnum.Attack11_Revolver; attack++)
            {
                string kind = attack.ToString().Substring(attack.ToString().IndexOf('_') + 1);
                if (Consonants(_items[i].Id).Contains(Consonants(kind))) { return (int)attack; }
            }
        }
        return (int)AnimationEventEnum.Attack3;
    }

    private static string Consonants(string aName)
    {
        return Regex.Replace(aName.ToLowerInvariant(), "[aeiou]", string.Empty);
    }
}
