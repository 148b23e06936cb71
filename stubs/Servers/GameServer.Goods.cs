// Part of the game server stand-in (the real game server is not available here): the requests of
// the main menu's goods jobs: chests, equipment, shop, ads, server gifts. Each answer comes from the
// player's saved state and the tables (chests and their contents, level-up costs, shop products,
// curation prices, offers, rewards); what the player can't afford or has already used is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using GALNEVEX.NetworkCommon;
using MiniGolfKing.Protocol;
using Nettention.Proud;
using ReferenceTable;

namespace Servers
{
    public sealed partial class GameServer
    {
        /// <summary>Free chests kept at most (the client shows two).</summary>
        private const int c_MaxFreeChest = 2;

        /// <summary>The way of getting a chest that is given (a gift, a product, a reward), as the tables'
        /// chests only given have it (ChestMethodType 3): none of the free, victory and gem ways.</summary>
        private const ETreasureChestType c_GivenChest = (ETreasureChestType)3;

        private static readonly Random s_Random = new Random();

        /// <summary>Answers one request of these jobs; false when the request is none of them.</summary>
        private bool _DispatchGoods(HostID host, PlayerAccount account, RmiID rmiID, CPacket packet)
        {
            switch ((int)rmiID)
            {
                case (int)C2GSProtocol.OpenTreasureChestReq:
                    _OnOpenChest(host, account, (Pack_OpenTreasureChest)packet ?? new Pack_OpenTreasureChest());
                    return true;
                case (int)C2GSProtocol.OpeningVictoryTreasureChestReq:
                    _OnOpeningVictoryChest(host, account, (Pack_OpeningVictoryTreasureChest)packet ?? new Pack_OpeningVictoryTreasureChest());
                    return true;
                case (int)C2GSProtocol.LevelUpEquipItemReq:
                    _OnLevelUpEquip(host, account, (Pack_LevelUpEquipItem)packet ?? new Pack_LevelUpEquipItem());
                    return true;
                case (int)C2GSProtocol.SyncShopReq:
                    _OnSyncShop(host, account, (Pack_SyncShop)packet ?? new Pack_SyncShop());
                    return true;
                case (int)C2GSProtocol.BuyProductCheckReq:
                    _OnBuyProductCheck(host, account, (Pack_BuyProductCheck)packet ?? new Pack_BuyProductCheck());
                    return true;
                case (int)C2GSProtocol.BuyProductReq:
                    _OnBuyProduct(host, account, (Pack_BuyProduct)packet ?? new Pack_BuyProduct());
                    return true;
                case (int)C2GSProtocol.PlayerRewardReq:
                    _OnPlayerReward(host, account, (Pack_PlayerRewardReq)packet ?? new Pack_PlayerRewardReq());
                    return true;
                case (int)C2GSProtocol.NotifyAdsState:
                    {
                        Pack_AdsState state = (Pack_AdsState)packet ?? new Pack_AdsState();
                        Console.WriteLine("[GameServer] PID " + account.PID + " ad " + state.eAdsType + " " + state.eAdsResultType + " at " + state.eAdsPlacementType + " (reward " + state.i32RewardID + ")");
                    }
                    return true;
                case (int)C2GSProtocol.RecvPopUpGiftReq:
                    _OnRecvPopUpGift(host, account, (Pack_RecvPopUpGift)packet ?? new Pack_RecvPopUpGift());
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>At login, after the player info: the rewards taken, the gem chest, the popup
        /// gifts and the shop offers (those new since are sent as activated).</summary>
        private void _OnLoginGoods(HostID host, PlayerAccount account)
        {
            Pack_PlayerRewardInfo rewards = new Pack_PlayerRewardInfo();
            foreach (CPlayerRewardInfo reward in account.Rewards.Values)
            {
                _ResetReward(account, reward.i32RewardID);
                rewards.listPlayerRewardInfo.Add(reward);
            }
            _Send(host, rewards);

            _Send(host, _GemChestInfo(account));

            account.PopUpGifts.RemoveAll(g => g.i64ExpireTimeTick != 0 && g.i64ExpireTimeTick < DateTime.UtcNow.Ticks);
            Pack_PopUpGiftInfo gifts = new Pack_PopUpGiftInfo();
            gifts.listPopUpGiftInfo.AddRange(account.PopUpGifts);
            _Send(host, gifts);

            _SendOffers(host, account, true);
        }

        /// <summary>Works the shop offers out again (a stage opened, the coins changed): those new
        /// since are sent as activated and, with sync, the ones kept as the shop's offers.</summary>
        private void _SendOffers(HostID host, PlayerAccount account, bool sync)
        {
            List<CShopOfferInfo> before = new List<CShopOfferInfo>(account.Offers);
            _UpdateOffers(account);
            if (sync)
            {
                Pack_SyncShopOfferInfo offers = new Pack_SyncShopOfferInfo();
                offers.listShopOfferInfo.AddRange(account.Offers.Where(before.Contains));
                _Send(host, offers);
            }
            foreach (CShopOfferInfo offer in account.Offers.Where(o => !before.Contains(o)))
            {
                Pack_ActiveOfferInfo active = new Pack_ActiveOfferInfo();
                active.bIsActive = true;
                active.cOfferInfo = offer;
                _Send(host, active);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Chests

        /// <summary>One free chest a recharge time (minutes) after the last charge, up to the most kept.</summary>
        private static void _ChargeFreeChests(PlayerAccount account)
        {
            long interval = TimeSpan.FromMinutes(_ConfigInt("Free_Chest_Recharge_Time", 0)).Ticks;
            long now = DateTime.UtcNow.Ticks;
            while (interval > 0 && account.FreeChestCnt < c_MaxFreeChest && now - account.LastChargeFreeChestTimeTick >= interval)
            {
                account.FreeChestCnt++;
                account.LastChargeFreeChestTimeTick += interval;
            }
        }

        private void _OnOpenChest(HostID host, PlayerAccount account, Pack_OpenTreasureChest req)
        {
            Pack_ResultOpenTreasureChest ack = new Pack_ResultOpenTreasureChest();
            ack.eErrorCode = EErrorCode.Invalid;
            long now = DateTime.UtcNow.Ticks;
            CRefTreasureChest chest = null;
            int stageID = account.MaxUnlockStageID;
            switch (req.eChestType)
            {
                case ETreasureChestType.Free:
                    _ChargeFreeChests(account);
                    chest = _ChestOfMethod(ETreasureChestType.Free);
                    if (account.FreeChestCnt == 0 || chest == null)
                        break;
                    // The recharge clock runs again once a chest is taken from a full stock.
                    if (account.FreeChestCnt >= c_MaxFreeChest)
                        account.LastChargeFreeChestTimeTick = now;
                    account.FreeChestCnt--;
                    ack.eErrorCode = EErrorCode.Success;
                    break;

                case ETreasureChestType.Gem:
                    chest = _ChestOfMethod(ETreasureChestType.Gem);
                    stageID = account.GemChestStageID > 0 ? account.GemChestStageID : account.MaxUnlockStageID;
                    CRefStage stage = CReferenceManager.Instance.FindRefStage(stageID);
                    if (chest == null || stage == null || account.GemChestAmount < stage.MaxObtainableGemAmount)
                        break;
                    account.GemChestAmount = 0;
                    account.GemChestStageID = 0;
                    ack.eErrorCode = EErrorCode.Success;
                    break;

                case ETreasureChestType.Victory:
                    CVictoryTreasureChest slot = account.VictoryChests.FirstOrDefault(c => c.btSlot == req.btSlot && c.i32ChestID != 0);
                    chest = slot == null ? null : CReferenceManager.Instance.FindRefTreasureChest(slot.i32ChestID);
                    if (chest == null)
                        break;
                    if (slot.i64OpenTimeTick == 0 || slot.i64OpenTimeTick > now)
                    {
                        // Before its time a chest opens only on request, for gems by the minutes left.
                        int cost = _OpenNowCost(chest, slot.i64OpenTimeTick, now);
                        if (!req.bIsDirectlyOpen || account.Cash < cost)
                            break;
                        account.Cash -= cost;
                    }
                    stageID = slot.i32StageID;
                    slot.i32ChestID = 0;
                    slot.i32StageID = 0;
                    slot.i64OpenTimeTick = 0;
                    ack.eErrorCode = EErrorCode.Success;
                    break;
            }

            if (ack.eErrorCode != EErrorCode.Success)
            {
                _Send(host, ack);
                return;
            }
            List<CEquipItemInfo> changed = new List<CEquipItemInfo>();
            ack.cReward = _OpenChest(account, chest, stageID, changed);
            ack.cReward.eTreasureChestType = req.eChestType;
            _SendGoods(host, account, changed);
            if (req.eChestType == ETreasureChestType.Gem)
                _Send(host, _GemChestInfo(account));
            _Send(host, ack);
        }

        private void _OnOpeningVictoryChest(HostID host, PlayerAccount account, Pack_OpeningVictoryTreasureChest req)
        {
            Pack_ResultOpeningVictoryTreasureChest ack = new Pack_ResultOpeningVictoryTreasureChest();
            ack.btSlot = req.btSlot;
            ack.eErrorCode = EErrorCode.Invalid;
            long now = DateTime.UtcNow.Ticks;
            CVictoryTreasureChest slot = account.VictoryChests.FirstOrDefault(c => c.btSlot == req.btSlot && c.i32ChestID != 0);
            CRefTreasureChest chest = slot == null ? null : CReferenceManager.Instance.FindRefTreasureChest(slot.i32ChestID);
            // One chest unlocks at a time; a locked one starts its timer (TotalOpenTime minutes).
            if (chest != null && slot.i64OpenTimeTick == 0 && !account.VictoryChests.Any(c => c.i32ChestID != 0 && c.i64OpenTimeTick > now))
            {
                slot.i64OpenTimeTick = now + TimeSpan.FromMinutes(chest.TotalOpenTime).Ticks;
                ack.eErrorCode = EErrorCode.Success;
                Pack_VictoryTreasureChestInfo chests = new Pack_VictoryTreasureChestInfo();
                chests.listVictoryTreasureChestInfo.AddRange(account.VictoryChests);
                _Send(host, chests);
            }
            _Send(host, ack);
        }

        /// <summary>Gems to open a chest now: its whole cost while locked, else its cost a minute for
        /// the minutes left (a started minute counts), as the chest popup prices it.</summary>
        private static int _OpenNowCost(CRefTreasureChest chest, long openTimeTick, long now)
        {
            if (openTimeTick == 0 || chest.TotalOpenTime <= 0)
                return chest.TotalOpenCost;
            TimeSpan left = new TimeSpan(openTimeTick - now);
            int minutes = (int)left.TotalMinutes + (left.Seconds > 0 ? 1 : 0);
            return Math.Min(chest.TotalOpenCost, (int)Math.Ceiling(minutes * ((float)chest.TotalOpenCost / chest.TotalOpenTime)));
        }

        /// <summary>The chest that this way of getting one gives (its ChestMethodType).</summary>
        private static CRefTreasureChest _ChestOfMethod(ETreasureChestType type)
        {
            return CReferenceManager.Instance.GetRefTreasureChests().Values.Where(c => c.ChestMethodType == (byte)type).OrderBy(c => c.ChestID).FirstOrDefault();
        }

        /// <summary>
        /// Opens a chest for the player: coins and gold bars from its groups, and its cards split
        /// evenly over TotalBundleCount different equips of the stage's equip group. A first card
        /// unlocks an equip the player lacks.
        /// </summary>
        private static CRewardTreasureChest _OpenChest(PlayerAccount account, CRefTreasureChest chest, int stageID, List<CEquipItemInfo> changed)
        {
            CRewardTreasureChest reward = new CRewardTreasureChest();
            reward.i32ChestID = chest.ChestID;
            reward.eTreasureChestType = (ETreasureChestType)chest.ChestMethodType;

            CRefTreasureChestCoinGroup coin = _Pick(CReferenceManager.Instance.FindRefTreasureChestCoinGroup(chest.CoinGroupID), g => g.Probability);
            reward.i32RewardCoin = coin == null ? 0 : coin.CoinAmount;
            CRefTreasureChestCashGroup cash = _Pick(CReferenceManager.Instance.FindRefTreasureChestCashGroup(chest.CashGroupID), g => g.Probability);
            reward.i32RewardCash = cash == null ? 0 : cash.CashAmount;
            account.Coin += reward.i32RewardCoin;
            account.Cash += reward.i32RewardCash;

            CRefTreasureChestStage stage = CReferenceManager.Instance.FindRefTreasureChestStage(stageID);
            List<CRefTreasureChestEquipGroup> pool = stage == null ? null : CReferenceManager.Instance.FindRefTreasureChestEquipGroup(stage.EquipGroupID);
            pool = pool == null ? new List<CRefTreasureChestEquipGroup>() : new List<CRefTreasureChestEquipGroup>(pool);
            List<int> equips = new List<int>();
            while (equips.Count < chest.TotalBundleCount && pool.Count > 0)
            {
                CRefTreasureChestEquipGroup picked = _Pick(pool, g => g.Probability);
                pool.Remove(picked);
                if (CReferenceManager.Instance.FindRefEquip(picked.EquipID) != null)
                    equips.Add(picked.EquipID);
            }
            for (int i = 0; i < equips.Count; i++)
            {
                int cards = chest.TotalCardAmount / equips.Count + (i < chest.TotalCardAmount % equips.Count ? 1 : 0);
                if (cards <= 0)
                    continue;
                reward.DicRewardEquipCard[equips[i]] = cards;
                _AddCards(account, CReferenceManager.Instance.FindRefEquip(equips[i]), cards, changed);
            }
            return reward;
        }

        /// <summary>Adds cards of an equip: the first card of one the player lacks unlocks it at level 1.</summary>
        private static void _AddCards(PlayerAccount account, CRefEquip refEquip, int cards, List<CEquipItemInfo> changed)
        {
            CEquipItemInfo item = account.Equips.FirstOrDefault(e => e.i32RefEquipID == refEquip.ID);
            if (item == null)
            {
                item = _NewEquip(refEquip, 1, false);
                account.Equips.Add(item);
                cards--;
            }
            item.i32CardAmount += cards;
            if (!changed.Contains(item))
                changed.Add(item);
        }

        /// <summary>A row by its weight; null for none.</summary>
        private static T _Pick<T>(List<T> rows, Func<T, int> weight) where T : class
        {
            if (rows == null || rows.Count == 0)
                return null;
            int total = rows.Sum(r => Math.Max(0, weight(r)));
            int roll = total > 0 ? s_Random.Next(total) : 0;
            foreach (T row in rows)
            {
                roll -= Math.Max(0, weight(row));
                if (roll < 0)
                    return row;
            }
            return rows[0];
        }

        private static Pack_GemTreasureChestInfo _GemChestInfo(PlayerAccount account)
        {
            Pack_GemTreasureChestInfo info = new Pack_GemTreasureChestInfo();
            info.cGemTreasureChestInfo.i64PID = account.PID;
            info.cGemTreasureChestInfo.btRemainChestCnt = 1;
            info.cGemTreasureChestInfo.i32GemAmount = account.GemChestAmount;
            info.cGemTreasureChestInfo.i32StageID = account.GemChestStageID;
            return info;
        }

        /// <summary>The coins and gems, then the equips that changed: what the client shows after a change.</summary>
        private void _SendGoods(HostID host, PlayerAccount account, List<CEquipItemInfo> changed)
        {
            _Send(host, _PlayerInfo(account));
            if (changed.Count > 0)
            {
                Pack_EquipItem equips = new Pack_EquipItem();
                equips.listEquipItemInfo.AddRange(changed);
                _Send(host, equips);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Equipment

        private void _OnLevelUpEquip(HostID host, PlayerAccount account, Pack_LevelUpEquipItem req)
        {
            Pack_ResultLevelUpEquipItem ack = new Pack_ResultLevelUpEquipItem();
            ack.i32RefEquipID = req.i32RefEquipID;
            ack.eErrorCode = EErrorCode.Invalid;

            CEquipItemInfo item = account.Equips.FirstOrDefault(e => e.i32RefEquipID == req.i32RefEquipID);
            CRefEquip refEquip = CReferenceManager.Instance.FindRefEquip(req.i32RefEquipID);
            List<CRefEquipLevelUpGroup> levels = refEquip == null ? null : CReferenceManager.Instance.FindRefEquipLevelUpGroup(refEquip.LevelUpGroupID);
            CRefEquipLevelUpGroup next = item == null || levels == null ? null : levels.FirstOrDefault(l => l.Level == item.btLevel + 1);
            // The next level's cards and coins, below the equip's top level.
            if (next != null && item.btLevel < refEquip.MaxLevel && item.i32CardAmount >= next.NeedCardAmount && account.Coin >= next.CostAmount)
            {
                item.i32CardAmount -= next.NeedCardAmount;
                account.Coin -= next.CostAmount;
                item.btLevel++;
                _FillStats(item, refEquip);
                ack.eErrorCode = EErrorCode.Success;
                _SendGoods(host, account, new List<CEquipItemInfo> { item });
            }
            _Send(host, ack);
        }

        //////////////////////////////////////////////////////////////////////////
        // Shop

        private void _OnSyncShop(HostID host, PlayerAccount account, Pack_SyncShop req)
        {
            // The curation is drawn again each day: one equip of each grade.
            long now = DateTime.UtcNow.Ticks;
            if (now >= account.NextCurationTimeTick)
            {
                account.Curations.Clear();
                foreach (EEquipGrade grade in new[] { EEquipGrade.Normal, EEquipGrade.Rare, EEquipGrade.Epic })
                {
                    List<CRefEquip> equips = CReferenceManager.Instance.GetRefEquips().Values.Where(e => e.Grade == (byte)grade).ToList();
                    CRefEquip picked = equips.Count == 0 ? null : equips[s_Random.Next(equips.Count)];
                    CShopCurationInfo info = new CShopCurationInfo();
                    info.eEquipGrade = grade;
                    info.eEquipType = picked == null ? EEquipType.None : (EEquipType)picked.EquipType;
                    info.i32RefEquipID = picked == null ? -1 : picked.ID;
                    account.Curations.Add(info);
                }
                account.NextCurationTimeTick = new DateTime(now).Date.AddDays(1).Ticks;
            }
            if (req.cSyncInfo.i64NextCurationTimeTick != account.NextCurationTimeTick)
            {
                Pack_SyncShopCurationInfo curation = new Pack_SyncShopCurationInfo();
                curation.i64NextCurationTimeTick = account.NextCurationTimeTick;
                curation.listShopCurationInfo.AddRange(account.Curations);
                _Send(host, curation);
            }

            Pack_ResultSyncShop reply = new Pack_ResultSyncShop();
            reply.eErrorCode = EErrorCode.Success;
            reply.listRestrictRefShopProductID.AddRange(account.BoughtProductIDs);
            _Send(host, reply);
        }

        /// <summary>A product of that section that is on sale to the player, or null.</summary>
        private static CRefShopProduct _Product(PlayerAccount account, int productID, int sectionID)
        {
            CRefShopProduct product = CReferenceManager.Instance.FindRefShopProduct(productID);
            CRefShopSection section = CReferenceManager.Instance.FindRefShopSection(sectionID);
            if (product == null || section == null || product.SectionID != sectionID || section.OnOff == 0 || account.BoughtProductIDs.Contains(productID))
                return null;
            return product;
        }

        private void _OnBuyProductCheck(HostID host, PlayerAccount account, Pack_BuyProductCheck req)
        {
            // A store product gets a token that the store carries in its purchase and the receipt brings back.
            Pack_ResultBuyProductCheck ack = new Pack_ResultBuyProductCheck();
            CRefShopProduct product = _Product(account, req.cBuyInfo.i32RefShopProductID, req.cBuyInfo.i32RefShopSectionID);
            if (product == null || product.IAP <= 0)
            {
                ack.eErrorCode = EErrorCode.Invalid;
            }
            else
            {
                ack.eErrorCode = EErrorCode.Success;
                ack.i64PurchaseToken = s_Random.NextInt64(1, long.MaxValue);
                account.PurchaseTokens.Add(ack.i64PurchaseToken);
            }
            _Send(host, ack);
        }

        private void _OnBuyProduct(HostID host, PlayerAccount account, Pack_BuyProduct req)
        {
            CBuyProductInfo info = req.cBuyInfo;
            Pack_ResultBuyProduct ack = new Pack_ResultBuyProduct();
            List<CEquipItemInfo> changed = new List<CEquipItemInfo>();
            CRewardTreasureChest chest = null;

            if (info.i32RefShopProductID == 0)
            {
                ack.eErrorCode = _BuyCuration(account, info, changed);
            }
            else
            {
                CRefShopProduct product = _Product(account, info.i32RefShopProductID, info.i32RefShopSectionID);
                if (product == null || (product.IAP <= 0 && account.Cash < product.PriceCash))
                    ack.eErrorCode = EErrorCode.Invalid;
                else if (product.IAP > 0)
                    ack.eErrorCode = _CheckReceipt(account, product, info);

                if (ack.eErrorCode == EErrorCode.Success)
                {
                    if (product.IAP > 0)
                    {
                        account.PaymentAmount += product.IAP;
                    }
                    else
                    {
                        account.Cash -= product.PriceCash;
                    }
                    if (product.Repurchaseable == 0)
                        account.BoughtProductIDs.Add(product.ID);

                    if (info.bIsRestore)
                    {
                        // A store purchase restored on the device comes back as a gift to take.
                        CPopUpGiftInfo gift = _NewGift(account, EPopUpGiftType.RestorePurchase, (EItemType)product.ItemType, product.ItemKey, product.ItemAmount);
                        Pack_PopUpGiftInfo gifts = new Pack_PopUpGiftInfo();
                        gifts.listPopUpGiftInfo.Add(gift);
                        _Send(host, gifts);
                    }
                    else
                    {
                        chest = _Grant(account, (EItemType)product.ItemType, product.ItemKey, product.ItemAmount, changed);
                    }
                    _CloseOffers(host, account, product.ID);
                }
            }

            if (ack.eErrorCode == EErrorCode.Success)
                _SendGoods(host, account, changed);
            _Send(host, ack);
            if (chest != null)
                _SendChest(host, chest);
        }

        /// <summary>
        /// A store receipt ({"purchaseData","signature"} from the store): signed purchase data of
        /// this product whose payload is a token given to this player. An order credited before is
        /// refused as a used receipt. The stand-in store signs with a digest of the purchase data.
        /// </summary>
        private EErrorCode _CheckReceipt(PlayerAccount account, CRefShopProduct product, CBuyProductInfo info)
        {
            string orderID, productID, payload;
            try
            {
                using (JsonDocument receipt = JsonDocument.Parse(info.strPurchaseInfo))
                {
                    string data = receipt.RootElement.GetProperty("purchaseData").GetString();
                    string signature = receipt.RootElement.GetProperty("signature").GetString();
                    if (signature != Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(data))))
                        return EErrorCode.Shop_Error_Invalid_Purchase_Info;
                    using (JsonDocument purchase = JsonDocument.Parse(data))
                    {
                        orderID = purchase.RootElement.GetProperty("orderId").GetString();
                        productID = purchase.RootElement.GetProperty("productId").GetString();
                        payload = purchase.RootElement.GetProperty("developerPayload").GetString();
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is ArgumentNullException)
            {
                return EErrorCode.Shop_Error_Invalid_Purchase_Info;
            }

            if (m_Accounts.Values.Any(a => a.UsedOrderIDs.Contains(orderID)))
                return EErrorCode.Shop_Error_Already_Used_Receipt;
            long token;
            if (productID != product.ProductID || !long.TryParse(payload, out token) || token != info.i64PurchaseToken || !account.PurchaseTokens.Remove(token))
                return EErrorCode.Shop_Error_Invalid_Purchase_Info;
            account.UsedOrderIDs.Add(orderID);
            return EErrorCode.Success;
        }

        /// <summary>A card of today's curated equip, for gold bars by the times bought (dearer for an equip not owned).</summary>
        private static EErrorCode _BuyCuration(PlayerAccount account, CBuyProductInfo info, List<CEquipItemInfo> changed)
        {
            CShopCurationInfo curation = account.Curations.FirstOrDefault(c => c.eEquipGrade == info.eCurationEquipGrade);
            if (curation == null)
                return EErrorCode.Shop_Error_Can_Not_Find_CurationInfo;
            CRefEquip refEquip = CReferenceManager.Instance.FindRefEquip(info.i32CurationEquipID);
            if (curation.i32RefEquipID != info.i32CurationEquipID || refEquip == null)
                return EErrorCode.Shop_Error_Not_Exists_CurationEquip;

            CRefShopCurationPrice prices = CReferenceManager.Instance.FindRefShopCurationPrice(curation.i32PurchaseCount + 1);
            int price = prices == null ? 0 : curation.eEquipGrade == EEquipGrade.Normal ? prices.NormalCashPrice
                : curation.eEquipGrade == EEquipGrade.Rare ? prices.RareCashPrice : prices.EpicCashPrice;
            if (!account.Equips.Any(e => e.i32RefEquipID == refEquip.ID))
                price *= _ConfigInt("Curation" + curation.eEquipGrade + "PriceMultiplier", 1);
            if (price <= 0 || account.Cash < price)
                return EErrorCode.Invalid;

            account.Cash -= price;
            curation.i32PurchaseCount++;
            _AddCards(account, refEquip, 1, changed);
            return EErrorCode.Success;
        }

        /// <summary>Gives an item (ItemType of the tables); a chest is opened, its reward returned.</summary>
        private static CRewardTreasureChest _Grant(PlayerAccount account, EItemType type, int key, int amount, List<CEquipItemInfo> changed)
        {
            switch (type)
            {
                case EItemType.Coin:
                    account.Coin += amount;
                    break;
                case EItemType.Cash:
                    account.Cash += amount;
                    break;
                case EItemType.Equip:
                    CRefEquip refEquip = CReferenceManager.Instance.FindRefEquip(key);
                    if (refEquip != null && amount > 0)
                        _AddCards(account, refEquip, amount, changed);
                    break;
                case EItemType.Chest:
                    CRefTreasureChest chest = CReferenceManager.Instance.FindRefTreasureChest(key);
                    if (chest == null)
                        break;
                    // A chest given is opened from no slot: the client takes a victory chest's
                    // answer as that of the slot it opened, so it comes as a given one.
                    CRewardTreasureChest reward = _OpenChest(account, chest, account.MaxUnlockStageID, changed);
                    if (reward.eTreasureChestType == ETreasureChestType.Victory)
                        reward.eTreasureChestType = c_GivenChest;
                    return reward;
            }
            return null;
        }

        private void _SendChest(HostID host, CRewardTreasureChest reward)
        {
            Pack_ResultOpenTreasureChest opened = new Pack_ResultOpenTreasureChest();
            opened.eErrorCode = EErrorCode.Success;
            opened.cReward = reward;
            _Send(host, opened);
        }

        /// <summary>
        /// The offers the player has now: the unlock offer of the last stage opened (kept from its
        /// activation for its active hours) and the coin offer of that stage while the coins are
        /// below its rate of the entry fee; none whose product was bought.
        /// </summary>
        private static void _UpdateOffers(PlayerAccount account)
        {
            long now = DateTime.UtcNow.Ticks;
            account.Offers.RemoveAll(o =>
            {
                CRefShopUnlockOffer unlock = o.eSectionType == EShopSectionType.UnlockOffer ? CReferenceManager.Instance.FindRefShopUnlockOffer(o.i32ID) : null;
                return unlock != null && new DateTime(o.i64ActivationTimeTick).AddHours(unlock.ActivePeriodHour).Ticks < now;
            });

            CRefShopUnlockOffer stageOffer = CReferenceManager.Instance.FindRefShopUnlockOffer(account.MaxUnlockStageID);
            if (stageOffer != null && !account.BoughtProductIDs.Contains(stageOffer.ProductID)
                && !account.Offers.Any(o => o.eSectionType == EShopSectionType.UnlockOffer && o.i32ID == stageOffer.StageID))
            {
                account.Offers.RemoveAll(o => o.eSectionType == EShopSectionType.UnlockOffer);
                account.Offers.Add(new CShopOfferInfo { eSectionType = EShopSectionType.UnlockOffer, i32ID = stageOffer.StageID, i64ActivationTimeTick = now });
            }

            account.Offers.RemoveAll(o => o.eSectionType == EShopSectionType.Stake3Offer);
            CRefShopStake3Offer coinOffer = CReferenceManager.Instance.FindRefShopStake3Offer(account.MaxUnlockStageID);
            CRefStage stage = CReferenceManager.Instance.FindRefStage(account.MaxUnlockStageID);
            if (coinOffer != null && stage != null && !account.BoughtProductIDs.Contains(coinOffer.ProductID)
                && account.Coin * 100 < (long)stage.EntryFee * coinOffer.MyCoinRateByEntryFee)
            {
                account.Offers.Add(new CShopOfferInfo { eSectionType = EShopSectionType.Stake3Offer, i32ID = coinOffer.StageID, i64ActivationTimeTick = now });
            }
        }

        /// <summary>An offer whose product was bought ends.</summary>
        private void _CloseOffers(HostID host, PlayerAccount account, int productID)
        {
            foreach (CShopOfferInfo offer in account.Offers.ToArray())
            {
                CRefShopUnlockOffer unlock = offer.eSectionType == EShopSectionType.UnlockOffer ? CReferenceManager.Instance.FindRefShopUnlockOffer(offer.i32ID) : null;
                CRefShopStake3Offer coins = offer.eSectionType == EShopSectionType.Stake3Offer ? CReferenceManager.Instance.FindRefShopStake3Offer(offer.i32ID) : null;
                if ((unlock != null && unlock.ProductID == productID) || (coins != null && coins.ProductID == productID))
                {
                    account.Offers.Remove(offer);
                    Pack_ActiveOfferInfo closed = new Pack_ActiveOfferInfo();
                    closed.bIsActive = false;
                    closed.cOfferInfo = offer;
                    _Send(host, closed);
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Rewards (the rewarded video) and popup gifts

        /// <summary>A reward whose ResetType is 1 counts again from zero each day.</summary>
        private static void _ResetReward(PlayerAccount account, int rewardID)
        {
            CRefReward refReward = CReferenceManager.Instance.GetRefRewards().Values.FirstOrDefault(r => r.RewardType == rewardID);
            CPlayerRewardInfo info;
            long last;
            if (refReward != null && refReward.ResetType == 1 && account.Rewards.TryGetValue(rewardID, out info)
                && account.RewardTimeTicks.TryGetValue(rewardID, out last) && new DateTime(last).Date != DateTime.UtcNow.Date)
                info.i32Count = 0;
        }

        private void _OnPlayerReward(HostID host, PlayerAccount account, Pack_PlayerRewardReq req)
        {
            Pack_ResultPlayerReward ack = new Pack_ResultPlayerReward();
            ack.eRewardType = (EPlayerRewardType)req.i32RewardID;
            ack.cPlayerRewardInfo.i32RewardID = req.i32RewardID;

            CRefReward refReward = CReferenceManager.Instance.GetRefRewards().Values.FirstOrDefault(r => r.RewardType == req.i32RewardID);
            if (refReward == null)
            {
                ack.eErrorCode = EErrorCode.Invalid;
                _Send(host, ack);
                return;
            }
            CPlayerRewardInfo info;
            if (!account.Rewards.TryGetValue(req.i32RewardID, out info))
                account.Rewards[req.i32RewardID] = info = new CPlayerRewardInfo { i32RewardID = req.i32RewardID };
            _ResetReward(account, req.i32RewardID);
            ack.cPlayerRewardInfo.i32Count = info.i32Count;
            if (info.i32Count >= refReward.RewardCount)
            {
                ack.eErrorCode = EErrorCode.Reward_Request_Count_Limit;
                _Send(host, ack);
                return;
            }

            info.i32Count++;
            account.RewardTimeTicks[req.i32RewardID] = DateTime.UtcNow.Ticks;
            ack.cPlayerRewardInfo.i32Count = info.i32Count;
            ack.eErrorCode = EErrorCode.Success;
            List<CEquipItemInfo> changed = new List<CEquipItemInfo>();
            CRewardTreasureChest chest = _Grant(account, (EItemType)refReward.ItemType, refReward.ItemKey, refReward.ItemAmount, changed);
            _SendGoods(host, account, changed);
            _Send(host, ack);
            if (chest != null)
                _SendChest(host, chest);
        }

        private static CPopUpGiftInfo _NewGift(PlayerAccount account, EPopUpGiftType giftType, EItemType itemType, int itemID, int value)
        {
            CPopUpGiftInfo gift = new CPopUpGiftInfo();
            gift.i64GiftID = account.PopUpGifts.Select(g => g.i64GiftID).DefaultIfEmpty(0).Max() + 1;
            gift.i64PID = account.PID;
            gift.ePopUpGiftType = giftType;
            gift.eItemType = itemType;
            gift.i32ItemID = itemID;
            gift.i32ItemValue = value;
            gift.i64CreateTimeTick = DateTime.UtcNow.Ticks;
            account.PopUpGifts.Add(gift);
            return gift;
        }

        private void _OnRecvPopUpGift(HostID host, PlayerAccount account, Pack_RecvPopUpGift req)
        {
            // A gift is taken once, before it expires.
            Pack_ResultRecvPopUpGift ack = new Pack_ResultRecvPopUpGift();
            ack.i64RecvGiftID = req.i64RecvGiftID;
            CPopUpGiftInfo gift = account.PopUpGifts.FirstOrDefault(g => g.i64GiftID == req.i64RecvGiftID);
            if (gift == null || (gift.i64ExpireTimeTick != 0 && gift.i64ExpireTimeTick < DateTime.UtcNow.Ticks))
            {
                ack.eErrorCode = EErrorCode.Invalid;
                _Send(host, ack);
                return;
            }
            account.PopUpGifts.Remove(gift);
            List<CEquipItemInfo> changed = new List<CEquipItemInfo>();
            // A chest gift names its chest by ItemID; the others give ItemValue of the item.
            CRewardTreasureChest chest = _Grant(account, gift.eItemType, gift.i32ItemID, gift.eItemType == EItemType.Chest ? 1 : gift.i32ItemValue, changed);
            ack.eErrorCode = EErrorCode.Success;
            _SendGoods(host, account, changed);
            _Send(host, ack);
            if (chest != null)
                _SendChest(host, chest);
        }
    }
}
