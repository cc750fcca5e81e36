/*
 * Holds event names as string constants, so callers share one spelling instead of repeating
 * literals; every constant's value is identical to its identifier.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// The class holds only constants and is not static, so nothing stops it from being instantiated.
/// </summary>
public class TrackEventName{
	public const string appLaunch = "appLaunch";
	public const string appQuit = "appQuit";
	public const string enterStageScene = "enterStageScene";
	public const string enterIapScene = "enterIapScene";
	public const string enterSkinScene = "enterSkinScene";
	public const string enterSupplyScene = "enterSupplyScene";
	public const string enterEquipmentScene = "enterEquipmentScene";
	public const string enterLeaderboard = "enterLeaderboard";
	public const string refreshEquipment = "refreshEquipment";
	public const string buyEquipment = "buyEquipment";
	public const string buySupply = "buySupply";
	public const string upgradeSupply = "upgradeSupply";
	public const string buySkin = "buySkin";
	public const string buyStage = "buyStage";
	public const string watchAds_menu = "watchAds_menu";
	public const string watchAds_revive = "watchAds_revive";
	public const string watchAds_coinNotEnough = "watchAds_coinNotEnough";
	public const string iapCoinStart = "iapCoinStart";
	public const string iapCoinSuccess = "iapCoinSuccess";
	public const string iapCoinFailed = "iapCoinFailed";
	public const string startStage = "startStage";
	public const string victory = "victory";
	public const string gameOver = "gameOver";
}
