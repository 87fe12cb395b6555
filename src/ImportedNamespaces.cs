// Namespaces that files of the first commit name in a `using` line but take no type from. C# cannot import a
// namespace that declares no type, so each is declared here once with one empty internal placeholder class,
// and no using line has to go. Some are the game's own, some outside libraries (fastJSON, SimpleJson,
// DarkTonic.MasterAudio, GameAnalyticsSDK, SRDebugger, Prime31, UnityStandardAssets.ImageEffects).
// A namespace from which a type is used does not belong here: it goes with the files that write that type.

namespace AW_API
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_API_AppDefine
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_API_MasterRequestData
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_APIDefine
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_APIManager
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_APIMaster
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_APIMasterList
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_BattleData
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_BattleGimmickDefine.BattleGimmickDefine
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_CalculateAbility
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_ClassDefine
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_ClassList
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_ClubDefine
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_Common
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_CommonDataManager
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_Core.SaveData
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_DataClasses.DeckCreate
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_DataClasses.DeckDetail
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_DataClasses.Event
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_DataClasses.KN_NetData
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_DataClasses.SearchConditions
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_EventMissionDefine
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_GachaManager
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_GameDefine.remake
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_InGame
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_ItemManager
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_LocalizedTextManager
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_MasterData
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_MasterDataClasses
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_MasterDictionary
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_MasterManagerData
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_MasterMissionManager
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_NetworkDefine
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_Popup
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_Process
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_ProjectUtil
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_ScriptableObject
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_StaminaManager
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_TB
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_UIDefine
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_UIDefine.GameDefine
{
    internal static class NamespaceMarker
    {
    }
}

namespace AW_UserDeck
{
    internal static class NamespaceMarker
    {
    }
}

namespace battle
{
    internal static class NamespaceMarker
    {
    }
}

namespace Battle.Formula
{
    internal static class NamespaceMarker
    {
    }
}

namespace BattleSystem
{
    internal static class NamespaceMarker
    {
    }
}

namespace BriteRa.Events
{
    internal static class NamespaceMarker
    {
    }
}

namespace BriteRa.Services
{
    internal static class NamespaceMarker
    {
    }
}

namespace CardData
{
    internal static class NamespaceMarker
    {
    }
}

namespace Certification
{
    internal static class NamespaceMarker
    {
    }
}

namespace cmd
{
    internal static class NamespaceMarker
    {
    }
}

namespace Common
{
    internal static class NamespaceMarker
    {
    }
}

namespace Cute
{
    internal static class NamespaceMarker
    {
    }
}

namespace Cutin
{
    internal static class NamespaceMarker
    {
    }
}

namespace DarkTonic.MasterAudio
{
    internal static class NamespaceMarker
    {
    }
}

namespace DataClass
{
    internal static class NamespaceMarker
    {
    }
}

namespace ELMERIA.Util.Network
{
    internal static class NamespaceMarker
    {
    }
}

namespace fastJSON
{
    internal static class NamespaceMarker
    {
    }
}

namespace GameAnalyticsSDK
{
    internal static class NamespaceMarker
    {
    }
}

namespace GameBalance
{
    internal static class NamespaceMarker
    {
    }
}

namespace GameCore
{
    internal static class NamespaceMarker
    {
    }
}

namespace GameEvents
{
    internal static class NamespaceMarker
    {
    }
}

namespace GameFramework.ExceptionHandling
{
    internal static class NamespaceMarker
    {
    }
}

namespace GP.Const
{
    internal static class NamespaceMarker
    {
    }
}

namespace GP.Metrics
{
    internal static class NamespaceMarker
    {
    }
}

namespace GP.Web.Request.JsonRequest
{
    internal static class NamespaceMarker
    {
    }
}

namespace GP.Web.Response.JsonClasses
{
    internal static class NamespaceMarker
    {
    }
}

namespace InputPacket
{
    internal static class NamespaceMarker
    {
    }
}

namespace ItemUseWindows_Defines
{
    internal static class NamespaceMarker
    {
    }
}

namespace KN_Account
{
    internal static class NamespaceMarker
    {
    }
}

namespace KN_common
{
    internal static class NamespaceMarker
    {
    }
}

namespace KN_DialogManager
{
    internal static class NamespaceMarker
    {
    }
}

namespace KN_JsonModel
{
    internal static class NamespaceMarker
    {
    }
}

namespace KN_Module
{
    internal static class NamespaceMarker
    {
    }
}

namespace KN_SSV3
{
    internal static class NamespaceMarker
    {
    }
}

namespace MasterDataTable
{
    internal static class NamespaceMarker
    {
    }
}

namespace Multimode
{
    internal static class NamespaceMarker
    {
    }
}

namespace Network
{
    internal static class NamespaceMarker
    {
    }
}

namespace NewUILayout.Battle
{
    internal static class NamespaceMarker
    {
    }
}

namespace Pjfb
{
    internal static class NamespaceMarker
    {
    }
}

namespace Pjfb.UserData
{
    internal static class NamespaceMarker
    {
    }
}

namespace Prime31
{
    internal static class NamespaceMarker
    {
    }
}

namespace QuestHandler
{
    internal static class NamespaceMarker
    {
    }
}

namespace Scenario
{
    internal static class NamespaceMarker
    {
    }
}

namespace SceneControl
{
    internal static class NamespaceMarker
    {
    }
}

namespace SimpleDebug
{
    internal static class NamespaceMarker
    {
    }
}

namespace SimpleJson
{
    internal static class NamespaceMarker
    {
    }
}

namespace SoundUtils
{
    internal static class NamespaceMarker
    {
    }
}

namespace SRDebugger.UI.Controls
{
    internal static class NamespaceMarker
    {
    }
}

namespace Templates
{
    internal static class NamespaceMarker
    {
    }
}

namespace Tips
{
    internal static class NamespaceMarker
    {
    }
}

namespace TypeEnum
{
    internal static class NamespaceMarker
    {
    }
}

namespace UI.CharacterSort
{
    internal static class NamespaceMarker
    {
    }
}

namespace UI.Components
{
    internal static class NamespaceMarker
    {
    }
}

namespace UI.Panels.Common.Popup
{
    internal static class NamespaceMarker
    {
    }
}

namespace UI.Panels.Home
{
    internal static class NamespaceMarker
    {
    }
}

namespace UI.Panels.Market
{
    internal static class NamespaceMarker
    {
    }
}

namespace UI.Panels.Title.PushLimits
{
    internal static class NamespaceMarker
    {
    }
}

namespace UI.Scroller
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityStandardAssets.ImageEffects
{
    internal static class NamespaceMarker
    {
    }
}

namespace WebAPI2D
{
    internal static class NamespaceMarker
    {
    }
}
