/*
 * Reads game configuration tables through TableReader and caches each row as a typed descriptor.
 * LoadTables is a coroutine that loads every name in TableNameList from the Data/ resource folder
 * one at a time, and right after each load builds the full row list for the ten tables that
 * DoPreLoadTable names. Every other table is read lazily: a Get...List method reads all rows on
 * its first call, and most Get...Desc methods check their dictionary, then the list, then read the
 * single row whose first cell matches, caching the result under the id asked for. Tables must
 * already be loaded into TableReader before any getter runs, and the shared instance comes from
 * GetInstance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Tools;

namespace Game
{
	/// <summary>
	/// One object owns every table cache, so all callers that go through GetInstance share the same
	/// descriptors; a second instance made with the public constructor would start with empty
	/// caches of its own.
	/// </summary>
	public class TableMgr  
	{       
		/// <summary>
		/// Prefix joined to a table name to form its resource path, so the car table is loaded from
		/// "Data/car"; only LoadTables and LoadConfig apply it, while LoadTable takes whatever path
		/// it is given.
		/// </summary>
		private const string cfg_ExcelBasePath = "Data/";
		/// <summary>
		/// The order of this array is the load order in LoadTables. With 30 names and a 0.1 second
		/// wait before each, a full load takes at least 3 seconds. A name added here is loaded, but
		/// it only gets an eager row list if DoPreLoadTable also has a case for it.
		/// </summary>
		public string[] TableNameList = {"car","sound","RoadModel", "translation", "item", "missions", "BoostPrice", "grid", "gridgroup", "gridres",
			"conf", "road", "scenecolor", "daysLogin", "prize", "ADCars", "FreeBonus","FreeCarsLevelUp","FreeCars","offlinereward","Effect",
			"hint", "UserLevelData", "weather","endless", "sceneobj","stagefreecar", "AICarlevel","match_road","car_model"};
		/// <summary>
		/// Each constant is the name TableReader keeps a table under and, joined to the base path,
		/// its resource path; every row reader below passes one of these to each TableReader call.
		/// The weather constant is also used as a column name by the road, match road and endless
		/// readers.
		/// </summary>
		public const string cfg_CarTableName = "car";
		public const string cfg_SoundTableName = "sound";
		public const string cfg_ConfTableName = "conf";
		public const string cfg_EndlessTableName = "endless";
		public const string cfg_RoadTableName = "road";
		public const string cfg_GridTableName = "grid";
		public const string cfg_GridGroupTableName = "gridgroup";
		public const string cfg_GridResTableName = "gridres";
		public const string cfg_SceneColorTableName = "scenecolor";
		public const string cfg_RoadModelTableName = "RoadModel";
		public const string cfg_TranslationTableName = "translation";
		public const string cfg_ItemTableName = "item";
		public const string cfg_TaskTableName = "missions";
		public const string cfg_BoostPriceTableName = "BoostPrice";
		public const string cfg_daysloginTableName = "daysLogin";
		public const string cfg_prizeTableName = "prize";
		public const string cfg_adCarsTableName = "ADCars";
		public const string cfg_FreeCarsTableName = "FreeCars";
		public const string cfg_FreeBonusTableName = "FreeBonus";
		public const string cfg_FreeCarsLevelUpTableName = "FreeCarsLevelUp";
		public const string cfg_OfflineRewardTableName = "offlinereward";
		public const string cfg_EffectTableName = "Effect";
		public const string cfg_HintTableName = "hint";
		public const string cfg_UserLevelDataTableName = "UserLevelData";
		public const string cfg_WeatherTableName = "weather";
		public const string cfg_SceneObjTableName = "sceneobj";
		public const string cfg_StageFreeCarTableName = "stagefreecar";
		public const string cfg_CarAILevelTableName = "AICarlevel";
		public const string cfg_MatchRoadTableName = "match_road";
        public const string cfg_CarModelTableName = "car_model";

        /// <summary>
        /// Created on the first GetInstance call and kept for the life of the program.
        /// </summary>
        static private TableMgr g_Instance = null;

		

		/// <summary>
		/// Most tables keep a pair: the dictionary caches descriptors by the id its Get method was
		/// called with, and the list holds every row in table order once its Get...List method
		/// runs. Only some list builders also fill the dictionary, so the two can hold different
		/// sets of rows.
		/// </summary>
		private Dictionary<int, CarDesc> CarDict = new Dictionary<int, CarDesc>();
		private List<CarDesc> CarList = new List<CarDesc>();

		/// <summary>
		/// Sound rows are kept only as a list; there is no cached lookup by id for them.
		/// </summary>
		private List<SoundDesc> SoundList = new List<SoundDesc>();

		/// <summary>
		/// Conf, translation and road model rows are cached only by key, with no list, so each new
		/// key costs one first-cell search in TableReader.
		/// </summary>
		private Dictionary<string, ConfDesc> ConfDict = new Dictionary<string, ConfDesc>();

		private Dictionary<int, RoadDesc> RoadDict = new Dictionary<int, RoadDesc>();
	    private List<RoadDesc> RoadList = new List<RoadDesc>();

		/// <summary>
		/// Match roads reuse the RoadDesc shape and are read with the same columns as roads, but
		/// from their own table and into their own caches.
		/// </summary>
		private Dictionary<int, RoadDesc> MatchRoadDict = new Dictionary<int, RoadDesc>();
		private List<RoadDesc> MatchRoadList = new List<RoadDesc>();

		private Dictionary<int, EndlessDesc> EndlessDict = new Dictionary<int, EndlessDesc>();
		private List<EndlessDesc> EndlessList = new List<EndlessDesc>();

		private Dictionary<int, GridDesc> GridDict = new Dictionary<int, GridDesc>();
		private List<GridDesc> GridList = new List<GridDesc>();

        private Dictionary<int, GridResDesc> GridResDict = new Dictionary<int, GridResDesc>();
        private List<GridResDesc> GridResList = new List<GridResDesc>();

        private Dictionary<int, GridGroupDesc> GridGroupDict = new Dictionary<int, GridGroupDesc>();
        private List<GridGroupDesc> GridGroupList = new List<GridGroupDesc>();

        private Dictionary<int, SceneColorDesc> SceneColorDict = new Dictionary<int, SceneColorDesc>();
        private List<SceneColorDesc> SceneColorList = new List<SceneColorDesc>();

		private Dictionary<int, RoadModelDesc> RoadModelDict = new Dictionary<int, RoadModelDesc>();

		private Dictionary<string, TranslationDesc> TranslationDict = new Dictionary<string, TranslationDesc>();

		private Dictionary<int, ItemDesc> ItemDict = new Dictionary<int, ItemDesc>();
	    private List<ItemDesc> ItemList = new List<ItemDesc>();

		private Dictionary<int, TaskDesc> TaskDict = new Dictionary<int, TaskDesc>();
		private List<TaskDesc> TaskList = new List<TaskDesc>();

		private Dictionary<int, BoostPriceDesc> BoostPriceDict = new Dictionary<int, BoostPriceDesc>();
		private List<BoostPriceDesc> BoostPriceList = new List<BoostPriceDesc>();

		private Dictionary<int, daysloginDesc> daysloginDict = new Dictionary<int, daysloginDesc>();
		private List<daysloginDesc> daysloginList = new List<daysloginDesc>();


		private Dictionary<int, PrizeDesc> prizeDict = new Dictionary<int, PrizeDesc>();
		private List<PrizeDesc> prizeList = new List<PrizeDesc>();

		private Dictionary<int, ADCarsDesc> adCarsDict = new Dictionary<int, ADCarsDesc>();
		private List<ADCarsDesc> adCarsList = new List<ADCarsDesc>();

		private Dictionary<int, FreeCarsDesc> FreeCarsDict = new Dictionary<int, FreeCarsDesc>();
		private List<FreeCarsDesc> FreeCarsList = new List<FreeCarsDesc>();

        private Dictionary<int, FreeFonusDesc> FreeFonusDict = new Dictionary<int, FreeFonusDesc>();
		private List<FreeFonusDesc> FreeFonusList = new List<FreeFonusDesc>();

        private Dictionary<int, FreeCarsLevelUpDesc> FreeCarsLevelUpDict = new Dictionary<int, FreeCarsLevelUpDesc>();
        private List<FreeCarsLevelUpDesc> FreeCarsLevelUpList = new List<FreeCarsLevelUpDesc>();

		private Dictionary<int, OfflineRewardDesc> OfflineRewardDict = new Dictionary<int, OfflineRewardDesc>();
		private List<OfflineRewardDesc> OfflineRewardList = new List<OfflineRewardDesc>();

		private Dictionary<int, EffectDesc> EffectDict = new Dictionary<int, EffectDesc>();
		private List<EffectDesc> EffectList = new List<EffectDesc>();

		private Dictionary<int, UserLevelDataDesc> UserLevelDataDict = new Dictionary<int, UserLevelDataDesc>();
		private List<UserLevelDataDesc> UserLevelDataList = new List<UserLevelDataDesc>();

		private Dictionary<int, WeatherDesc> WeatherDict = new Dictionary<int, WeatherDesc>();
		private List<WeatherDesc> WeatherList = new List<WeatherDesc>();

		private Dictionary<int, SceneObjDesc> SceneObjDict = new Dictionary<int, SceneObjDesc>();
		private List<SceneObjDesc> SceneObjList = new List<SceneObjDesc>();

		private Dictionary<int, HintDesc> HintDict = new Dictionary<int, HintDesc>();
		private List<HintDesc> HintList = new List<HintDesc>();

		private Dictionary<int, CarAILevelDesc> CarAILevelDict = new Dictionary<int, CarAILevelDesc>();
		private List<CarAILevelDesc> CarAILevelList = new List<CarAILevelDesc>();

		private Dictionary<int, StageFreeCarDesc> StageFreeCarDict = new Dictionary<int, StageFreeCarDesc>();
		private List<StageFreeCarDesc> StageFreeCarList = new List<StageFreeCarDesc>();

        private Dictionary<int, CarModelDesc> CarModelDict = new Dictionary<int, CarModelDesc>();
        private List<CarModelDesc> CarModelList = new List<CarModelDesc>();

		/// <summary>
		/// Nothing is read here; every cache starts empty and fills on demand or through
		/// LoadTables.
		/// </summary>
		public TableMgr()
		{
            
		}
        //加载大部分没有必要每次重加的表
	    public IEnumerator LoadTables(Action callBack)
	    {
	       // Coroutine body, so it only advances when run by StartCoroutine. For each name it
	       // waits 0.1 seconds, asks TableReader to load Data/<name> with the caller's callback,
	       // then runs DoPreLoadTable for that name. The same callback is handed to all 30 loads.
	       // DoPreLoadTable reads rows as soon as the load call returns, so it depends on
	       // TableReader having the table readable at that moment.
	       foreach (string cfgName in TableNameList)
            {
                // The wait comes before every load, the first included, which spreads the loads
                // over frames rather than doing all of them in one.
                yield return new WaitForSeconds(0.1f);
                TableReader.LoadResouceTable(cfg_ExcelBasePath + cfgName, cfgName, callBack);
	            // Builds the row list only for the ten table names that DoPreLoadTable has a case
	            // for; for every other name the call does nothing.
	            DoPreLoadTable(cfgName);
            }
	    }

        //加载一个表
        public void LoadTable(string path,string name, Action callBack, bool isAbsolutePath = false)
        {            
            // Plain pass-through: path, name, callback and isAbsolutePath go to TableReader
            // unchanged, and no base prefix is added here.
            TableReader.LoadResouceTable(path, name, callBack, isAbsolutePath);
        }

        //加载配置
        public void LoadConfig(Action CallBack = null)
		{
			// Loads only the conf table, which LoadTables also loads. Keys already cached in
			// ConfDict keep their old values, since nothing here clears that dictionary.
			LoadTable(cfg_ExcelBasePath + cfg_ConfTableName, cfg_ConfTableName, CallBack);
		}

        //清空一个表
		public void ClearTable(string name)
		{
			// Only TableReader's copy is dropped; the lists and dictionaries in this class keep
			// any descriptors already read from that table.
			TableReader.ClearResource(name);
		}

        //获取表的第一行
		public string GetTableFirstLine(string name)
		{
			// Delegates to TableReader.GetTableTitle for the named table.
			return TableReader.GetTableTitle(name);
		}

        //查找玩家等级
        public UserLevelDataDesc GetUserLevelDataDesc(int id)
        {
            // Lookup is by user_level, not by row position. UserLevelDataDesc is a struct, so a
            // Find with no match returns a default value whose user_level is 0.
            UserLevelDataDesc userLevelDataDesc;
            if (!UserLevelDataDict.TryGetValue(id, out userLevelDataDesc))
            {
                // The list is only searched, never filled, here; it holds rows only if
                // GetUserLevelDataDescList ran earlier.
                userLevelDataDesc = UserLevelDataList.Find(p => p.user_level == id);
                // A level of 0 or below is never taken from the list; it always goes to the
                // first-cell search. Example: GetUserLevelDataDesc(3) with an empty list reads the
                // row whose first cell is "3" and caches it under key 3.
                if (userLevelDataDesc.user_level <= 0)
                    userLevelDataDesc = ReadUserLevelDataDesc(id);
                UserLevelDataDict[id] = userLevelDataDesc;
            }
            else
            {
                userLevelDataDesc = UserLevelDataDict[id];
            }
            return userLevelDataDesc;
        }

        //查找玩家等级列表
        public List<UserLevelDataDesc> GetUserLevelDataDescList()
        {
            // Built once from every row in table order. The test is on Count, so a table with no
            // rows is counted again on each call. The list returned is the cached instance itself,
            // so a caller that changes it changes what later lookups find.
            if (UserLevelDataList.Count <= 0)
            {
                var totals = TableReader.GetTableTotleRowNum(cfg_UserLevelDataTableName);
                for (var i = 0; i < totals; ++i)
                {
                    UserLevelDataList.Add(ReadUserLevelDataDescByRowIndex(i));
                }
            }
            return UserLevelDataList;
        }

		//查找离线时长
		public OfflineRewardDesc GetOfflineRewardDesc(int id)
		{
			// Same dictionary, list, then table pattern as the user level lookup, keyed here by
			// min_time.
			OfflineRewardDesc desc;
			if(!OfflineRewardDict.TryGetValue(id, out desc))
			{
				// The id must equal a row's min_time exactly; a value that falls between two rows'
				// min_time finds nothing in the list and falls back to a first-cell search for
				// that number.
				desc = OfflineRewardList.Find(p => p.min_time == id);
				if(desc.min_time <= 0)
					desc = ReadOfflineRewardDesc(id);
				OfflineRewardDict[id] = desc;
			}
			else
			{
				desc = OfflineRewardDict[id];
			}
			return desc;
		}

		//查找特效列表
		public List<EffectDesc> GeEffectDescList()
		{
			// Reads every Effect row once into EffectList; EffectDict is not filled by this.
			if(EffectList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_EffectTableName);
				for(var i=0; i<totals; ++i)
				{
					EffectList.Add(ReadEffectDescByRowIndex(i));
				}
			}
			return EffectList;
		}

		//查找特效
		public EffectDesc GetEffectDesc(int id)
		{
			EffectDesc desc;
			// Keyed by the row id; an id of 0 or less never counts as a list match, so it always
			// goes to ReadEffectDesc on the first call and is cached from then on.
			if(!EffectDict.TryGetValue(id, out desc))
			{
				desc = EffectList.Find(p => p.id == id);
				if(desc.id <= 0)
					desc = ReadEffectDesc(id);
				EffectDict[id] = desc;
			}
			else
			{
				desc = EffectDict[id];
			}
			return desc;
		}
        
        //查找提示
        public HintDesc GetHintDesc(int id)
		{
			HintDesc desc;
			// Keyed by the hint row's ID, with the same fallback to a first-cell search when the
			// list has no positive match.
			if(!HintDict.TryGetValue(id, out desc))
			{
				desc = HintList.Find(p => p.ID == id);
                if (desc.ID <= 0)
					desc = ReadHintDesc(id);
                HintDict[id] = desc;
			}
			else
			{
				desc = HintDict[id];
			}
			return desc;
		}

        //查找提示表
        public List<HintDesc> GetHintDescList()
        {
            if (HintList.Count <= 0)
            {
                var totals = TableReader.GetTableTotleRowNum(cfg_HintTableName);
                for (int i = 0; i < totals; ++i)
                {
                    HintList.Add(ReadHintDescByRowIndex(i));
                }
            }
            return HintList;
        }

		//查找自由载具
		public StageFreeCarDesc GetStageFreeCarDesc(int id)
		{
			StageFreeCarDesc desc;
			// The cached value is the one stored on the first request for this id, so rows read
			// later into StageFreeCarList do not replace it.
			if(!StageFreeCarDict.TryGetValue(id, out desc))
			{
				desc = StageFreeCarList.Find(p => p.id == id);
				if(desc.id <= 0)
					desc = ReadStageFreeCarDesc(id);
				StageFreeCarDict[id] = desc;
			}
			else
			{
				desc = StageFreeCarDict[id];
			}
			return desc;
		}

        
        //查找载具Level
        public CarAILevelDesc GetCarAiLevelDesc(int id)
		{
			CarAILevelDesc desc;
			// There is no else branch: on a hit TryGetValue has already put the cached value in
			// desc, which is what gets returned. The AI level list is built eagerly by LoadTables,
			// so most misses here are answered by the Find.
			if(!CarAILevelDict.TryGetValue(id, out desc))
			{
				desc = CarAILevelList.Find(p => p.ID == id);
                if (desc.ID <= 0)
					desc = ReadCarAILevelDesc(id);
                CarAILevelDict[id] = desc;
			}
			return desc;
		}
        
        //查找载具模型
        public CarModelDesc GetCarModelDesc(int id)
        {
            CarModelDesc desc;
            // Same lookup as the AI level one; the car model list is not built by LoadTables, so
            // the Find only helps after GetCarModelDescList has run.
            if (!CarModelDict.TryGetValue(id, out desc))
            {
                desc = CarModelList.Find(p => p.id == id);
                if (desc.id <= 0)
                    desc = ReadCarModelDesc(id);
                CarModelDict[id] = desc;
            }
            return desc;
        }

        //查找载具模型列表
        public List<CarModelDesc> GetCarModelDescList()
        {
            // Fills only the list; CarModelDict keeps just the ids looked up through
            // GetCarModelDesc.
            if (CarModelList.Count <= 0)
            {
                var totals = TableReader.GetTableTotleRowNum(cfg_CarModelTableName);
                for (var i = 0; i < totals; ++i)
                {
                    CarModelList.Add(ReadCarModelByRowIndex(i));
                }
            }
            return CarModelList;
        }


		//查找自由载具列表
		public List<StageFreeCarDesc> GetStageFreeCarDescList()
		{
			// Reads every stage free car row once; later calls return the same list even if the
			// table was reloaded.
			if(StageFreeCarList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_StageFreeCarTableName);
				for(var i=0; i<totals; ++i)
				{
					StageFreeCarList.Add(ReadStageFreeCarDescByRowIndex(i));
				}
			}
			return StageFreeCarList;
		}



		//查找离线时长列表
		public List<OfflineRewardDesc> GeOfflineRewardDescList()
		{
			// Rows are kept in table order; nothing here sorts them by min_time.
			if(OfflineRewardList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_OfflineRewardTableName);
				for(var i=0; i<totals; ++i)
				{
					OfflineRewardList.Add(ReadOfflineRewardDescByRowIndex(i));
				}
			}
			return OfflineRewardList;
		}

		//查找免费升级载具
		public FreeCarsLevelUpDesc GetFreeCarsLevelUpDesc(int id)
		{
			FreeCarsLevelUpDesc desc;
			// Keyed by minus_level, so the argument is a minus_level value, not an id or row
			// number.
			if(!FreeCarsLevelUpDict.TryGetValue(id, out desc))
			{
				// A minus_level of 0 or below in the list is skipped in favour of a first-cell
				// search, which assumes minus_level is the first column of the table.
				desc = FreeCarsLevelUpList.Find(p => p.minus_level == id);
				if(desc.minus_level <= 0)
					desc = ReadFreeCarsLevelUpDesc(id);
                FreeCarsLevelUpDict[id] = desc;
			}
			else
			{
				desc = FreeCarsLevelUpDict[id];
			}
			return desc;
		}

		//获取所有升级配置
		public List<FreeCarsLevelUpDesc> GeFreeCarsLevelUpDescList()
		{
			// Reads each FreeCarsLevelUp row once; the dictionary is left untouched.
			if(FreeCarsLevelUpList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_FreeCarsLevelUpTableName);
				for(var i=0; i<totals; ++i)
				{
					FreeCarsLevelUpList.Add(ReadFreeCarsLevelUpDescByRowIndex(i));
				}
			}
			return FreeCarsLevelUpList;
		}
		//查找道具
		public ItemDesc GetItemDesc(int id)
		{
			ItemDesc desc;
			// Keyed by the item row's ID; misses are cached, so a second call for the same id
			// never searches again.
			if(!ItemDict.TryGetValue(id, out desc))
			{
				desc = ItemList.Find(p => p.ID == id);
                if (desc.ID <= 0)
					desc = ReadItemDesc(id);
                ItemDict[id] = desc;
			}
			else
			{
				desc = ItemDict[id];
			}
			return desc;
		}

		//查找道具列表
		public List<ItemDesc> GetItemDescList()
		{
			// Reads every item row once in table order; the returned list is the cached instance.
			if(ItemList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_ItemTableName);
				for(var i=0; i<totals; ++i)
				{
					ItemList.Add(ReadItemDescByRowIndex(i));
				}
			}
			return ItemList;
		}


		//查找免费载具
		public FreeCarsDesc GetFreeCarsDesc(int id)
		{
			FreeCarsDesc freeCarsDesc;
			// The list search only helps after GetFreeCarsDescList has run; otherwise every new id
			// costs a first-cell search.
			if(!FreeCarsDict.TryGetValue(id, out freeCarsDesc))
			{
				freeCarsDesc = FreeCarsList.Find(p => p.id == id);
				if(freeCarsDesc.id <= 0)
					freeCarsDesc = ReadFreeCarsDesc(id);
				FreeCarsDict[id] = freeCarsDesc;
			}
			else
			{
				freeCarsDesc = FreeCarsDict[id];
			}
			return freeCarsDesc;
		}

		//查找免费载具列表
		public List<FreeCarsDesc> GetFreeCarsDescList()
		{
			// Each row's level and weight lists are built fresh by ReadFreeCarsDescByRowIndex
			// while filling this list.
			if(FreeCarsList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_FreeCarsTableName);
				for(var i=0; i<totals; ++i)
				{
					FreeCarsList.Add(ReadFreeCarsDescByRowIndex(i));
				}
			}
			return FreeCarsList;
		}

		//查找广告载具
		public ADCarsDesc GetADCarsDesc(int id)
		{
			ADCarsDesc desc;
			// Same pattern as the free car lookup, over the ADCars table.
			if(!adCarsDict.TryGetValue(id, out desc))
			{
				desc = adCarsList.Find(p => p.id == id);
				if(desc.id <= 0)
					desc = ReadAdCarsDesc(id);
				adCarsDict[id] = desc;
			}
			else
			{
				desc = adCarsDict[id];
			}
			return desc;
		}

		//查找广告载具列表
		public List<ADCarsDesc> GetADCarsDescList()
		{
			// Reads every ADCars row once; adCarsDict is not filled here.
			if(adCarsList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_adCarsTableName);
				for(var i=0; i<totals; ++i)
				{
					adCarsList.Add(ReadAdCarsDescByRowIndex(i));
				}
			}
			return adCarsList;
		}

        //查找免费载具奖励列表
        public FreeFonusDesc GetFreeFonusDesc(int id)
		{
			FreeFonusDesc desc;
			// Keyed by the row id read from the "ID" column of the FreeBonus table.
			if(!FreeFonusDict.TryGetValue(id, out desc))
			{
				desc = FreeFonusList.Find(p => p.id == id);
                if (desc.id <= 0)
					desc = ReadFreeFonusDesc(id);
                FreeFonusDict[id] = desc;
			}
			else
			{
				desc = FreeFonusDict[id];
			}
			return desc;
		}

        /// <summary>
        /// 查询所有免费载具奖励表
        /// </summary>
        public List<FreeFonusDesc> GetFreeFonusDescList()
		{
			// Reads every FreeBonus row once in table order into the list.
			if(FreeFonusList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_FreeBonusTableName);
				for(var i=0; i<totals; ++i)
				{
					FreeFonusList.Add(ReadFreeFonusDescByRowIndex(i));
				}
			}
			return FreeFonusList;
		}

		//查找字符串
		public TranslationDesc GetTranslationDescDesc(string id)
		{
			TranslationDesc desc;
			// There is no list stage: a miss goes straight to the first-cell search with the key
			// passed unchanged. A null key makes the dictionary throw ArgumentNullException before
			// any table read.
			if(!TranslationDict.TryGetValue(id, out desc))
			{
				desc = ReadTranslationDesc(id);
				TranslationDict[id] = desc;
			}
			else
			{
				desc = TranslationDict[id];
			}
			return desc;
		}

		//查找道路模块
		public RoadModelDesc GetRoadModelDesc(int id)
		{
			RoadModelDesc desc;
			// Road model rows are cached only by id; a miss always reads the row through its first
			// cell.
			if(!RoadModelDict.TryGetValue(id, out desc))
			{
				desc = ReadRoadModelDesc(id);
				RoadModelDict[id] = desc;
			}
			else
			{
				desc = RoadModelDict[id];
			}
			return desc;
		}
        
        //查找场景颜色
        public SceneColorDesc GetSceneColorDesc(int id)
		{
			SceneColorDesc desc;
			// Scene colour rows are listed by LoadTables, but that list build does not fill
			// SceneColorDict, so the first lookup of each id is answered by the Find.
			if(!SceneColorDict.TryGetValue(id, out desc))
			{
				desc = SceneColorList.Find(p => p.ID == id);
                if (desc.ID <= 0)
					desc = ReadSceneColorDesc(id);
                SceneColorDict[id] = desc;
			}
			else
			{
                desc = SceneColorDict[id];
			}
			return desc;
		}

		//查找场景颜色
		public SceneColorDesc GetSceneColorDesc(int Style, int Index)
		{
			// Both arguments are ignored; the result is whatever GetSceneColorDesc(0) returns, and
			// since 0 is not a positive ID it is read through the first-cell search on its first
			// call.
			return GetSceneColorDesc(0);
		}

		//查找场景颜色列表
		public List<SceneColorDesc> GetSceneColorDescList()
		{
			// Fills only the list; lookups by id fill SceneColorDict one entry at a time.
			if(SceneColorList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_SceneColorTableName);
				for(var i=0; i<totals; ++i)
				{
					SceneColorList.Add(ReadSceneColorDescByRowIndex(i));
				}
			}
			return SceneColorList;
		}
        
        //查找赛道
        public RoadDesc GetRoadDesc(int id)
		{
			RoadDesc desc;
			// After LoadTables, RoadDict already holds every road row, since GetRoadDescList fills
			// it; a miss then means the id is not in the list.
			if(!RoadDict.TryGetValue(id, out desc))
			{
				desc = RoadList.Find(p => p.ID == id);
                if (desc.ID <= 0)
					desc = ReadRoadDesc(id);
                RoadDict[id] = desc;
			}
			else
			{
                desc = RoadDict[id];
			}
			return desc;
		}

		//查找赛道列表
		public List<RoadDesc> GetRoadDescList()
		{
			// Unlike most list builders, this also fills RoadDict, so after one call every road id
			// is answered by the dictionary.
			if(RoadList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_RoadTableName);
	            for (var i = 0; i < totals; ++i)
				{
				    var roadDesc = ReadRoadDescByRowIndex(i);
				    RoadList.Add(roadDesc);
				    // With duplicate IDs the list keeps every row while the dictionary keeps the
				    // last one, and any entry cached earlier by GetRoadDesc for that id is
				    // replaced.
				    RoadDict[roadDesc.ID] = roadDesc;
				}
			}
			return RoadList;
		}

		//查找表演赛道
		public RoadDesc GetMatchRoadDesc(int id)
		{
			RoadDesc desc;
			// No else branch is needed; on a hit TryGetValue has already filled desc.
			if (!MatchRoadDict.TryGetValue(id, out desc))
			{
				desc = MatchRoadList.Find(p => p.ID == id);
				if (desc.ID <= 0)
					desc = ReadMatchRoadDesc(id);
				MatchRoadDict[id] = desc;
			}
			return desc;
		}

		//查找表演赛道列表
		public List<RoadDesc> GetMatchRoadDescList()
		{
			// Also fills MatchRoadDict by each row's ID, so after LoadTables lookups by id are
			// served from the dictionary.
			if (MatchRoadList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_MatchRoadTableName);
				for (var i = 0; i < totals; ++i)
				{
					var desc = ReadMatchRoadDescByRowIndex(i);
					MatchRoadList.Add(desc);
					MatchRoadDict[desc.ID] = desc;
				}
			}
			return MatchRoadList;
		}

		//查找无尽赛道
		public EndlessDesc GetEndlessDesc(int id)
		{
			EndlessDesc desc;
			// Endless rows are normally all in EndlessDict once LoadTables has run, because the
			// list build fills the dictionary too.
			if(!EndlessDict.TryGetValue(id, out desc))
			{
				desc = EndlessList.Find(p => p.ID == id);
				if(desc.ID <= 0)
					desc = ReadEndlessDesc(id);
				EndlessDict[id] = desc;
			}
			else
			{
				desc = EndlessDict[id];
			}
			return desc;
		}

		//查找无尽赛道列表
		public List<EndlessDesc> GetEndlessDescList()
		{
			// Fills both list and dictionary; a later duplicate ID replaces the earlier row in the
			// dictionary only.
			if(EndlessList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_EndlessTableName);
				for(var i=0; i<totals; ++i)
				{
					var desc=ReadEndlessDescByRowIndex(i);
					EndlessList.Add(desc);
					EndlessDict[desc.ID]=desc;
				}
			}
			return EndlessList;
		}

		//查找积木赛道组
		public GridGroupDesc GetGridGroupDesc(int id)
		{
			GridGroupDesc desc;
			// Grid group rows are usually cached already, since LoadTables builds their list and
			// dictionary.
			if(!GridGroupDict.TryGetValue(id, out desc))
			{
				desc = GridGroupList.Find(p => p.ID == id);
				if(desc.ID <= 0)
					desc = ReadGridGroupDesc(id);
				GridGroupDict[id] = desc;
			}
			else
			{
				desc = GridGroupDict[id];
			}
			return desc;
		}

		//查找赛道组列表
		public List<GridGroupDesc> GetGridGroupDescList()
		{
			// Each row read here also parses its block and scene object columns, so a malformed
			// cell stops the whole list build with an exception.
			if(GridGroupList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_GridGroupTableName);
				for(var i=0; i<totals; ++i)
				{
					var desc=ReadGridGroupDescByRowIndex(i);
					GridGroupList.Add(desc);
					GridGroupDict[desc.ID]=desc;
				}
			}
			return GridGroupList;
		}

		//查找积木赛道块
		public GridDesc GetGridDesc(int id)
		{
			GridDesc desc;
			// Grid rows are usually cached already, since LoadTables builds their list and
			// dictionary.
			if(!GridDict.TryGetValue(id, out desc))
			{
				desc = GridList.Find(p => p.ID == id);
				if(desc.ID <= 0)
					desc = ReadGridDesc(id);
				GridDict[id] = desc;
			}
			else
			{
				desc = GridDict[id];
			}
			return desc;
		}

		//查找积木赛道块列表
		public List<GridDesc> GetGridDescList()
		{
			// Fills both list and dictionary from every grid row.
			if(GridList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_GridTableName);
				for(var i=0; i<totals; ++i)
				{
					var desc=ReadGridDescByRowIndex(i);
					GridList.Add(desc);
					GridDict[desc.ID]=desc;
				}
			}
			return GridList;
		}

		//查找积木赛道块资源配置
		public GridResDesc GetGridResDesc(int id)
		{
			GridResDesc desc;
			// Keyed by the resource row id; this is the id that GridDesc.resId values are meant to
			// match.
			if(!GridResDict.TryGetValue(id, out desc))
			{
				desc = GridResList.Find(p => p.ID == id);
				if(desc.ID <= 0)
					desc = ReadGridResDesc(id);
				GridResDict[id] = desc;
			}
			else
			{
				desc = GridResDict[id];
			}
			return desc;
		}

		//查找积木赛道块资源配置列表
		public List<GridResDesc> GetGridResDescList()
		{
			// Fills both list and dictionary from every gridres row.
			if(GridResList.Count <= 0)
			{
				var totals = TableReader.GetTableTotleRowNum(cfg_GridResTableName);
				for(var i=0; i<totals; ++i)
				{
					var desc=ReadGridResDescByRowIndex(i);
					GridResList.Add(desc);
					GridResDict[desc.ID]=desc;
				}
			}
			return GridResList;
		}

		//查找配置
		public ConfDesc GetConfDesc(string id)
		{
			ConfDesc desc;
			// Config entries are cached by key string only; ConfDesc holds the key and value
			// exactly as read, both as strings.
			if(!ConfDict.TryGetValue(id, out desc))
			{
				desc = ReadConfDesc(id);
				ConfDict[id] = desc;
			}
			else
			{
				desc = ConfDict[id];
			}
			return desc;
		}

		//查找载具
		public CarDesc GetCarDesc(int id)
		{
			CarDesc desc;
			// LoadTables does not build the car list, and GetCarDescList does not fill CarDict, so
			// each id is read once through the first-cell search unless the list was built first.
			if(!CarDict.TryGetValue(id, out desc))
			{
				desc = CarList.Find(p => p.ID == id);
				if(desc.ID <= 0)
					desc = ReadCarDesc(id);
				CarDict[id] = desc;
			}
			else
			{
				desc = CarDict[id];
			}
			return desc;
		}
        
		//查找天气
		public WeatherDesc GetWeatherDesc(int id)
		{
			WeatherDesc desc;
			// No else branch: on a hit TryGetValue has already filled desc. The weather list is
			// built by LoadTables, so misses are usually answered by the Find.
			if(!WeatherDict.TryGetValue(id, out desc))
			{
				desc = WeatherList.Find(p => p.ID == id);
                if (desc.ID <= 0)
					desc = ReadWeatherDesc(id);
                WeatherDict[id] = desc;
			}
			return desc;
		}

		//查找天气
		public WeatherDesc GetWeatherDesc(int Style, int Index)
		{
			// Both arguments are ignored; the result is always the descriptor for id 0.
			return GetWeatherDesc(0);
		}

        //查找音效列表
        public List<SoundDesc> GetSoundDescList()
        {
            // Sound rows are read once in table order; their row positions are the only index used
            // for sounds.
            if (SoundList.Count <= 0)
            {
                var totals = TableReader.GetTableTotleRowNum(cfg_SoundTableName);
                for (int i = 0; i < totals; ++i)
                {
                    SoundList.Add(ReadSoundDescByRowIndex(i));
                }
            }
            return SoundList;
        }

        //查找载具列表
        public List<CarDesc> GetCarDescList()
        {
            // Builds the car list only; CarDict keeps just the ids looked up one at a time.
            if (CarList.Count <= 0)
            {
                var totals = TableReader.GetTableTotleRowNum(cfg_CarTableName);
                for (int i = 0; i < totals; ++i)
                {
                    CarList.Add(ReadCarDescByRowIndex(i));
                }
            }
            return CarList;
        }

        //查找任务列表
        public List<TaskDesc> GetTaskDescList()
        {
            // Reads every missions row once into TaskList.
            if (TaskList.Count <= 0)
            {
                var totals = TableReader.GetTableTotleRowNum(cfg_TaskTableName);
                for (int i = 0; i < totals; ++i)
                {
                    TaskList.Add(ReadTaskDescByRowIndex(i));
                }
            }
            return TaskList;
        }

        //查找任务
        public TaskDesc GetTaskDesc(int id)
        {
            TaskDesc desc;
            // Keyed by the row's ID column, which is read separately from task_id.
            if (!TaskDict.TryGetValue(id, out desc))
            {
                desc = TaskList.Find(p => p.ID == id);
                if (desc.ID <= 0)
                    desc = ReadTaskDesc(id);
                TaskDict[id] = desc;
            }
            else
            {
                desc = TaskDict[id];
            }
            return desc;
        }

        //查找时间购买钻石配置列表
        public List<BoostPriceDesc> GetBoostPriceDescList()
        {
            // Reads every BoostPrice row once into the list.
            if (BoostPriceList.Count <= 0)
            {
                var totals = TableReader.GetTableTotleRowNum(cfg_BoostPriceTableName);
                for (int i = 0; i < totals; ++i)
                {
                    BoostPriceList.Add(ReadBoostPriceDescByRowIndex(i));
                }
            }
            return BoostPriceList;
        }

        //查找时间购买钻石配置
        public BoostPriceDesc GetBoostPriceDesc(int id)
        {
            BoostPriceDesc desc;
            // Keyed by boost_id; a boost_id of 0 or less is never taken from the list.
            if (!BoostPriceDict.TryGetValue(id, out desc))
            {
                desc = BoostPriceList.Find(p => p.boost_id == id);
                if (desc.boost_id <= 0)
                    desc = ReadBoostPriceDesc(id);
                BoostPriceDict[id] = desc;
            }
            else
            {
                desc = BoostPriceDict[id];
            }
            return desc;
        }

        //查找登录天数配置列表
        public List<daysloginDesc> GetdaysloginDescList()
        {
            // Login day rows are only available as a whole list; there is no lookup by day here.
            if (daysloginList.Count <= 0)
            {
                var totals = TableReader.GetTableTotleRowNum(cfg_daysloginTableName);
                for (int i = 0; i < totals; ++i)
                {
                    daysloginList.Add(ReaddaysloginDescByRowIndex(i));
                }
            }
            return daysloginList;
        }

        //查找奖品列表
        public List<PrizeDesc> GetPrizeDescList()
        {
            // Prize rows are only available as a whole list, read once in table order.
            if (prizeList.Count <= 0)
            {
                var totals = TableReader.GetTableTotleRowNum(cfg_prizeTableName);
                for (int i = 0; i < totals; ++i)
                {
                    prizeList.Add(ReadPrizeDescByRowIndex(i));
                }
            }
            return prizeList;
        }
        
        //查找天气配表
        public List<WeatherDesc> GetWeatherDescList()
        {
            // Fills WeatherList only; WeatherDict gets entries through GetWeatherDesc.
            if (WeatherList.Count <= 0)
            {
                var totals = TableReader.GetTableTotleRowNum(cfg_WeatherTableName);
                for (int i = 0; i < totals; ++i)
                {
                    WeatherList.Add(ReadWeatherByRowIndex(i));
                }
            }
            return WeatherList;
        }

        //查找场景物件配表
        public List<SceneObjDesc> GetSceneObjDescList(bool forceRebuild=false)
        {
            // forceRebuild rereads the table even when the list already has rows.
            if (SceneObjList.Count <= 0 || forceRebuild)
            {
                // The list is emptied before rereading, but SceneObjDict is not; entries are
                // overwritten for IDs still in the table, while IDs removed from it stay cached.
                SceneObjList.Clear();
                var totals = TableReader.GetTableTotleRowNum(cfg_SceneObjTableName);
                for (int i = 0; i < totals; ++i)
                {
                    var desc = ReadSceneObjByRowIndex(i);
                    SceneObjList.Add(desc);
                    // Filling the dictionary here means GetSceneObjDesc finds every row without a
                    // table search once this has run.
                    SceneObjDict[desc.ID] = desc;
                }
            }
            return SceneObjList;
        }
        //查找AI配表
        public List<CarAILevelDesc> GetCarAILevelDescList()
        {
            // Fills CarAILevelList only; each row's random dictionary is built as it is read.
            if (CarAILevelList.Count <= 0)
            {
                var totals = TableReader.GetTableTotleRowNum(cfg_CarAILevelTableName);
                for (int i = 0; i < totals; ++i)
                {
                    CarAILevelList.Add(ReadCarAILevelByRowIndex(i));
                }
            }
            return CarAILevelList;
        }
        
        /// <summary>
        /// Same dictionary, list, then table lookup, keyed by the scene object's ID. LoadTables
        /// fills SceneObjDict through the list build, so a miss after that means the id is absent
        /// from the list.
        /// </summary>
        public SceneObjDesc GetSceneObjDesc(int id)
        {
            SceneObjDesc desc;
            if (!SceneObjDict.TryGetValue(id, out desc))
            {
                desc = SceneObjList.Find(p => p.ID == id);
                if (desc.ID <= 0)
                    desc = ReadSceneObjDesc(id);
                SceneObjDict[id] = desc;
            }
            else
            {
                desc = SceneObjDict[id];
            }
            return desc;
        }

        //判断是否需要前置读取
        private void DoPreLoadTable(string name)
        {
            // Matches the name against the table constants. Only these ten tables get their rows
            // read eagerly, and only five of their list builders also fill the matching
            // dictionary; any other name falls through and nothing happens.
            switch (name)
            {
                case cfg_GridResTableName:
                    GetGridResDescList();
                    break;
                case cfg_GridGroupTableName:
                    GetGridGroupDescList();
                    break;
                case cfg_GridTableName:
                    GetGridDescList();
                    break;
                case cfg_RoadTableName:
                    GetRoadDescList();
                    break;
                case cfg_EndlessTableName:
                    GetEndlessDescList();
                    break;
                case cfg_SceneObjTableName:
                    GetSceneObjDescList();
                    break;
                case cfg_CarAILevelTableName:
                    GetCarAILevelDescList();
                    break;
				case cfg_MatchRoadTableName:
					GetMatchRoadDescList();
					break;
				case cfg_SceneColorTableName:
					GetSceneColorDescList();
					break;
				case cfg_WeatherTableName:
					GetWeatherDescList();
					break;
			}
        }

		//获得游戏实例
		static public TableMgr GetInstance()
		{
			// Created lazily on the first call; later calls return the same object.
			if (g_Instance == null)
			{
				g_Instance = new TableMgr();
			}

			return g_Instance;
		}

		//读取关卡免费载具
		private StageFreeCarDesc ReadStageFreeCarDesc(int id)
		{
			// The id is turned into first-cell text and TableReader returns the row index holding
			// it; this pattern, repeated by every Read...Desc(id) below, assumes the lookup key
			// sits in the table's first column.
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_StageFreeCarTableName, firstCell);
			return ReadStageFreeCarDescByRowIndex(index);
		}

		//根据序号读取关卡免费载具
		private StageFreeCarDesc ReadStageFreeCarDescByRowIndex(int Index)
		{
			StageFreeCarDesc desc;
			// StageFreeCarDesc is a struct assigned field by field, so every field must be set
			// before the return.
			desc.id = TableReader.GetIntFromTable(cfg_StageFreeCarTableName, Index, "id");
			desc.random_level_01 = TableReader.GetIntFromTable(cfg_StageFreeCarTableName, Index, "random_level_01");
			desc.num = TableReader.GetIntFromTable(cfg_StageFreeCarTableName, Index, "num");
			return desc;
		}

		//读取玩家等级配置
		private UserLevelDataDesc ReadUserLevelDataDesc(int id)
		{
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_UserLevelDataTableName, firstCell);
			return ReadUserLevelDataDescByRowIndex(index);
		}

		//根据序号读取玩家等级配置
		private UserLevelDataDesc ReadUserLevelDataDescByRowIndex(int Index)
		{
			UserLevelDataDesc desc;
			// user_level is read from its own column; it is this value, not the first cell text,
			// that the user level lookup later compares.
			desc.user_level = TableReader.GetIntFromTable(cfg_UserLevelDataTableName, Index, "user_level");
			desc.level_up_exp = TableReader.GetIntFromTable(cfg_UserLevelDataTableName, Index, "level_up_exp");
			desc.max_plane = TableReader.GetIntFromTable(cfg_UserLevelDataTableName, Index, "max_plane");
			// level_up_reward is read as a decimal while the other fields are ints.
			desc.level_up_reward = TableReader.GetDecimalFromTable(cfg_UserLevelDataTableName, Index, "level_up_reward");
			desc.reward_diamond = TableReader.GetIntFromTable(cfg_UserLevelDataTableName, Index, "reward_diamond");
			return desc;
		}

		//读提示配置
		private HintDesc ReadHintDesc(int id)
		{
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_HintTableName, firstCell);
			return ReadHintDescByRowIndex(index);
		}

		//根据序号读取提示配置
		private HintDesc ReadHintDescByRowIndex(int Index)
		{
			HintDesc desc;
			// The lower-case "id" column is stored in the ID field that the hint lookup tests.
			desc.ID = TableReader.GetIntFromTable(cfg_HintTableName, Index, "id");
			desc.type = TableReader.GetIntFromTable(cfg_HintTableName, Index, "type");
			desc.num = TableReader.GetIntFromTable(cfg_HintTableName, Index, "num");
			desc.icon = TableReader.GetStringFromTable(cfg_HintTableName, Index, "icon");
			desc.text = TableReader.GetStringFromTable(cfg_HintTableName, Index, "text");
			return desc;
		}

		//读离线时长配置
		private OfflineRewardDesc ReadOfflineRewardDesc(int id)
		{
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_OfflineRewardTableName, firstCell);
			return ReadOfflineRewardDescByRowIndex(index);
		}

		//根据序号读取离线时长配置
		private OfflineRewardDesc ReadOfflineRewardDescByRowIndex(int Index)
		{
			OfflineRewardDesc desc;
			// min_time and max_time are ints; revenue_multiple is read as a float.
			desc.min_time = TableReader.GetIntFromTable(cfg_OfflineRewardTableName, Index, "min_time");
			desc.max_time = TableReader.GetIntFromTable(cfg_OfflineRewardTableName, Index, "max_time");
			desc.revenue_multiple = TableReader.GetSingleFromTable(cfg_OfflineRewardTableName, Index, "revenue_multiple");
			return desc;
		}

		//读取免费载具升级项
		private FreeCarsLevelUpDesc ReadFreeCarsLevelUpDesc(int id)
		{
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_FreeCarsLevelUpTableName, firstCell);
			return ReadFreeCarsLevelUpDescByRowIndex(index);
		}

		//根据序号读取免费载具升级项项
		private FreeCarsLevelUpDesc ReadFreeCarsLevelUpDescByRowIndex(int Index)
		{
			FreeCarsLevelUpDesc desc;
			// freelevelup_chance is stored as read; nothing here checks its range.
			desc.minus_level = TableReader.GetIntFromTable(cfg_FreeCarsLevelUpTableName, Index, "minus_level");
			desc.freelevelup_chance = TableReader.GetIntFromTable(cfg_FreeCarsLevelUpTableName, Index, "freelevelup_chance");
			desc.plus_level = TableReader.GetIntFromTable(cfg_FreeCarsLevelUpTableName, Index, "plus_level");
			return desc;
		}

        //读取免费载具奖励项
        private FreeFonusDesc ReadFreeFonusDesc(int id)
        {
            string firstCell = id.ToString();
            var index = TableReader.GetRowIndexByFirstCell(cfg_FreeBonusTableName, firstCell);
            return ReadFreeFonusDescByRowIndex(index);
        }

        //根据序号读取免费载具奖励项
        private FreeFonusDesc ReadFreeFonusDescByRowIndex(int Index)
        {
            FreeFonusDesc desc;
            // Column names are matched as written: "ID" in upper case here, and the "weight"
            // column goes into the weigth field.
            desc.id = TableReader.GetIntFromTable(cfg_FreeBonusTableName, Index, "ID");
            desc.type = TableReader.GetIntFromTable(cfg_FreeBonusTableName, Index, "type");
            desc.rate = TableReader.GetIntFromTable(cfg_FreeBonusTableName, Index, "rate");
            desc.time = TableReader.GetIntFromTable(cfg_FreeBonusTableName, Index, "time");
            desc.weigth = TableReader.GetIntFromTable(cfg_FreeBonusTableName, Index, "weight");
            desc.desc = TableReader.GetStringFromTable(cfg_FreeBonusTableName, Index, "desc");
            desc.hintImage = TableReader.GetStringFromTable(cfg_FreeBonusTableName, Index, "hintImage");
            desc.hintText = TableReader.GetStringFromTable(cfg_FreeBonusTableName, Index, "hintText");
            return desc;
        }

		//读取免费载具
		private FreeCarsDesc ReadFreeCarsDesc(int id)
		{
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_FreeCarsTableName, firstCell);
			return ReadFreeCarsDescByRowIndex(index);
		}
		
		//根据序号读取免费载具项
		private FreeCarsDesc ReadFreeCarsDescByRowIndex(int Index)
		{
			FreeCarsDesc desc;
			// Each call makes new level and weight lists, so no two descriptors share a list.
			desc.id = TableReader.GetIntFromTable(cfg_FreeCarsTableName, Index, "id");
			desc.random_levelList = new List<int>();
			desc.random_weightList = new List<int>();
			// Reads columns random_level_01 to random_level_05 and random_weight_01 to
			// random_weight_05; the single "0" in the name only fits numbers below 10.
			for (int i = 1; i < 6; i++)
			{
				int level = TableReader.GetIntFromTable(cfg_FreeCarsTableName, Index, "random_level_0" + i);
				int weight = TableReader.GetIntFromTable(cfg_FreeCarsTableName, Index, "random_weight_0" + i);
				// A value of -1 marks an empty slot and is skipped. Levels and weights are
				// filtered separately, so the lists can differ in length: level_03 = -1 with
				// weight_03 = 10 gives four levels and five weights.
				if(level != -1){
					desc.random_levelList.Add(level);
				}
				if(weight != -1){
					desc.random_weightList.Add(weight);
				}
			}
			return desc;
		}


		//读取广告车配置
		private ADCarsDesc ReadAdCarsDesc(int id)
		{
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_adCarsTableName, firstCell);
			return ReadAdCarsDescByRowIndex(index);
		}

		//根据序号读取广告车配置
		private ADCarsDesc ReadAdCarsDescByRowIndex(int Index)
		{
			ADCarsDesc desc;
			// Same five-slot layout and -1 skipping as the free car reader, over the ADCars table.
			desc.id = TableReader.GetIntFromTable(cfg_adCarsTableName, Index, "id");
			desc.random_levelList = new List<int>();
			desc.random_weightList = new List<int>();
			for (int i = 1; i < 6; i++)
			{
				int level = TableReader.GetIntFromTable(cfg_adCarsTableName, Index, "random_level_0" + i);
				int weight = TableReader.GetIntFromTable(cfg_adCarsTableName, Index, "random_weight_0" + i);
				if(level != -1){
					desc.random_levelList.Add(level);
				}
				if(weight != -1){
					desc.random_weightList.Add(weight);
				}
			}
			return desc;
		}

		//读翻译
		private TranslationDesc ReadTranslationDesc(string id)
		{
			// The key string is used as the first-cell text directly, with no conversion.
			string firstCell = id;
			var index = TableReader.GetRowIndexByFirstCell(cfg_TranslationTableName, firstCell);
			return ReadTranslationDescByRowIndex(index);
		}

		//根据序号读取翻译
		private TranslationDesc ReadTranslationDescByRowIndex(int Index)
		{
			TranslationDesc desc;
			// Five language columns are read into five fields; the French one is matched by its
			// accented column name.
			desc.key =  TableReader.GetStringFromTable(cfg_TranslationTableName, Index, "key");
			desc.chinese = TableReader.GetStringFromTable(cfg_TranslationTableName, Index, "Chinese");
			desc.english = TableReader.GetStringFromTable(cfg_TranslationTableName, Index, "English");
			desc.french = TableReader.GetStringFromTable(cfg_TranslationTableName, Index, "Français");
			desc.russian = TableReader.GetStringFromTable(cfg_TranslationTableName, Index, "Russian");
			return desc;
		}
		

		//读道路模块
		private RoadModelDesc ReadRoadModelDesc(int id)
		{
			// Road model ids are looked up as first-cell text.
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_RoadModelTableName, firstCell);
			return ReadRoadModelDescByRowIndex(index);
		}

		//根据序号读道路模块
		private RoadModelDesc ReadRoadModelDescByRowIndex(int Index)
		{
			RoadModelDesc desc;
			desc.ID = TableReader.GetIntFromTable(cfg_RoadModelTableName, Index, "id");
			desc.desc = TableReader.GetStringFromTable(cfg_RoadModelTableName, Index, "desc");
			desc.name = TableReader.GetStringFromTable(cfg_RoadModelTableName, Index, "name");
			// The int is cast to RoadEndPointEnum with no range check; any number in the cell
			// becomes an enum value, named or not.
			desc.type = (RoadEndPointEnum)TableReader.GetIntFromTable(cfg_RoadModelTableName, Index, "type");
			return desc;
		}

		//读道具
		private ItemDesc ReadItemDesc(int id)
		{
			string firstCell = id.ToString();
			// Item ids are looked up as first-cell text.
			var index = TableReader.GetRowIndexByFirstCell(cfg_ItemTableName, firstCell);
			return ReadItemDescByRowIndex(index);
		}

		//根据序号读道具
		private ItemDesc ReadItemDescByRowIndex(int Index)
		{
			ItemDesc desc;
			desc.ID = TableReader.GetIntFromTable(cfg_ItemTableName, Index, "id");
			desc.name = TableReader.GetStringFromTable(cfg_ItemTableName, Index, "name");
			desc.level = TableReader.GetIntFromTable(cfg_ItemTableName, Index, "level");
			desc.desc = TableReader.GetStringFromTable(cfg_ItemTableName, Index, "desc");
			desc.type = TableReader.GetIntFromTable(cfg_ItemTableName, Index, "type");
			desc.value = TableReader.GetIntFromTable(cfg_ItemTableName, Index, "value");
			// price is read as a decimal; level, type and value are ints.
			desc.price = TableReader.GetDecimalFromTable(cfg_ItemTableName, Index, "price");
			desc.icon = TableReader.GetStringFromTable(cfg_ItemTableName, Index, "icon");
			return desc;
		}
        
        //读场景颜色
        private SceneColorDesc ReadSceneColorDesc(int id)
		{
			string firstCell = id.ToString();
			// Scene colour ids are looked up as first-cell text.
			var index = TableReader.GetRowIndexByFirstCell(cfg_SceneColorTableName, firstCell);
			return ReadSceneColorDescByRowIndex(index);
		}

        //根据序号读场景颜色
        private SceneColorDesc ReadSceneColorDescByRowIndex(int Index)
		{
			SceneColorDesc desc;
			desc.ID = TableReader.GetIntFromTable(cfg_SceneColorTableName, Index, "id");
			desc.texture = TableReader.GetStringFromTable(cfg_SceneColorTableName, Index, "texture");
			// Sky and ground colours are separate integer channels; nothing here limits them to a
			// range or converts them to a Color.
			desc.R = TableReader.GetIntFromTable(cfg_SceneColorTableName, Index, "R");
            desc.G = TableReader.GetIntFromTable(cfg_SceneColorTableName, Index, "G");
            desc.B = TableReader.GetIntFromTable(cfg_SceneColorTableName, Index, "B");
            desc.groundR = TableReader.GetIntFromTable(cfg_SceneColorTableName, Index, "groundR");
            desc.groundG = TableReader.GetIntFromTable(cfg_SceneColorTableName, Index, "groundG");
            desc.groundB = TableReader.GetIntFromTable(cfg_SceneColorTableName, Index, "groundB");
			return desc;
		}



		//读fengdao配置
		private GridGroupDesc ReadGridGroupDesc(int id)
		{
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_GridGroupTableName, firstCell);
			return ReadGridGroupDescByRowIndex(index);
		}
		
		//根据序号读fengdao配置
		private GridGroupDesc ReadGridGroupDescByRowIndex(int Index)
		{
			// The blocks and SceneObjIDs lists are created fresh for each row.
			GridGroupDesc desc = new GridGroupDesc();
			desc.ID = TableReader.GetIntFromTable(cfg_GridGroupTableName, Index, "id");
			desc.desc = TableReader.GetStringFromTable(cfg_GridGroupTableName, Index, "desc");
			desc.showInEditor = TableReader.GetIntFromTable(cfg_GridGroupTableName, Index, "showInEditor");
			desc.blocks= new List<int>();
			// Scans the columns block1 to block99 in order. Empty cells and "undefined" are
			// skipped, so the list is compacted: block1 = 5, block2 empty, block3 = 7 gives [5,
			// 7].
			for(var i=1; i < 100; ++i)
			{
				var cell=string.Format("block{0}", i);
				var gridIDStr =TableReader.GetStringFromTable(cfg_GridGroupTableName, Index, cell);
                if (gridIDStr != string.Empty && gridIDStr != "undefined")
				{
					// int.Parse throws a FormatException on any other non-numeric text, which
					// stops the whole row read.
					desc.blocks.Add(int.Parse(gridIDStr));
				}
			}
			desc.SceneObjIDs = new List<int>();
			string sceneObjIDStr = TableReader.GetStringFromTable(cfg_GridGroupTableName, Index, "sceneObjID");
			// Splits the cell on commas and parses every piece; "3,8" gives [3, 8]. The cell must
			// hold at least one integer, because an empty cell splits into one empty piece, which
			// int.Parse rejects.
			String[] sceneObjIDs = sceneObjIDStr.Split(',');
			foreach (var objId in sceneObjIDs)
			{
				desc.SceneObjIDs.Add(int.Parse(objId));
			}
			return desc;
		}

		//读fengkuai配置
		private GridDesc ReadGridDesc(int id)
		{
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_GridTableName, firstCell);
			return ReadGridDescByRowIndex(index);
		}
		
		//根据序号读fengkuai配置
		private GridDesc ReadGridDescByRowIndex(int Index)
		{
			GridDesc desc;
			// Every grid field is an int read from a column of the same name.
			desc.ID = TableReader.GetIntFromTable(cfg_GridTableName, Index, "id");
			desc.resId = TableReader.GetIntFromTable(cfg_GridTableName, Index, "resId");
			desc.dir = TableReader.GetIntFromTable(cfg_GridTableName, Index, "dir");
			desc.align = TableReader.GetIntFromTable(cfg_GridTableName, Index, "align");
			desc.length = TableReader.GetIntFromTable(cfg_GridTableName, Index, "length");
			desc.width = TableReader.GetIntFromTable(cfg_GridTableName, Index, "width");
			desc.height = TableReader.GetIntFromTable(cfg_GridTableName, Index, "height");
			desc.liftHeight = TableReader.GetIntFromTable(cfg_GridTableName, Index, "liftHeight");
			desc.block = TableReader.GetIntFromTable(cfg_GridTableName, Index, "block");
			return desc;
		}

		//读fengkuai资源配置
		private GridResDesc ReadGridResDesc(int id)
		{
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_GridResTableName, firstCell);
			return ReadGridResDescByRowIndex(index);
		}
		
		//根据序号读fengkuai资源配置
		private GridResDesc ReadGridResDescByRowIndex(int Index)
		{
			GridResDesc desc;
			// Only id, name, length and width are read for a resource row.
			desc.ID = TableReader.GetIntFromTable(cfg_GridResTableName, Index, "id");
			desc.name = TableReader.GetStringFromTable(cfg_GridResTableName, Index, "name");
			desc.length = TableReader.GetIntFromTable(cfg_GridResTableName, Index, "length");
			desc.width = TableReader.GetIntFromTable(cfg_GridResTableName, Index, "width");
			return desc;
		}

        
        //读fengdao配置
        private RoadDesc ReadRoadDesc(int id)
		{
			// Road ids are looked up as first-cell text.
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_RoadTableName, firstCell);
			return ReadRoadDescByRowIndex(index);
		}
		
		//根据序号读fengdao配置
		private RoadDesc ReadRoadDescByRowIndex(int Index)
		{
		    // Starts from the default value so that fields not read here, if any, hold their
		    // defaults.
		    RoadDesc roadDesc = default(RoadDesc);
            roadDesc.ID = TableReader.GetIntFromTable(cfg_RoadTableName, Index, "ID");
			roadDesc.reward = TableReader.GetIntFromTable(cfg_RoadTableName, Index, "reward");
            roadDesc.sceneColor = TableReader.GetIntFromTable(cfg_RoadTableName, Index, "sceneColor");
            roadDesc.diamonds = TableReader.GetIntFromTable(cfg_RoadTableName, Index, "diamonds");
			roadDesc.carreward = TableReader.GetIntFromTable(cfg_RoadTableName, Index, "carreward");
			roadDesc.speedmax = TableReader.GetSingleFromTable(cfg_RoadTableName, Index, "speedmax");

            // The column read here is the one named "weather", taken from the table name constant.
            roadDesc.weatherID = TableReader.GetIntFromTable(cfg_RoadTableName, Index, cfg_WeatherTableName);
			
			roadDesc.style = TableReader.GetIntFromTable(cfg_RoadTableName, Index, "style");
			roadDesc.blocks = new List<int>();
			// Same block1 to block99 scan as the grid group reader, with empty and "undefined"
			// cells skipped and gaps closed up.
			for (var i = 1; i < 100; ++i)
			{
				var cell = string.Format("block{0}", i);
				var gridIDStr = TableReader.GetStringFromTable(cfg_RoadTableName, Index, cell);
                if (gridIDStr != string.Empty && gridIDStr != "undefined")
				{
					roadDesc.blocks.Add(int.Parse(gridIDStr));
				}
			}
			// The raw text is kept in szSpeedAddPercent as well as parsed below.
			roadDesc.szSpeedAddPercent = TableReader.GetStringFromTable(cfg_RoadTableName, Index, "AISpeedAddPercent");
			// The cell must hold at least two comma-separated numbers: "0.2,0.1" gives
			// speedAddPercent 0.2 and speedSubPercent 0.1. With fewer than two pieces the second
			// index throws IndexOutOfRangeException; pieces past the second are ignored.
			String[] AISpeedAddPercent =  roadDesc.szSpeedAddPercent.Split(',');
			// The numbers are read with a dot as the decimal separator, whatever the device's
			// culture.
			roadDesc.speedAddPercent = float.Parse(AISpeedAddPercent[0], CultureInfo.InvariantCulture);
			roadDesc.speedSubPercent = float.Parse(AISpeedAddPercent[1], CultureInfo.InvariantCulture);
			return roadDesc;
		}

		//读表演赛道配置
		private RoadDesc ReadMatchRoadDesc(int id)
		{
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_MatchRoadTableName, firstCell);
			return ReadMatchRoadDescByRowIndex(index);
		}

		//根据序号表演赛道配置
		private RoadDesc ReadMatchRoadDescByRowIndex(int Index)
		{
			// Mirrors the road reader column for column, including the block scan and the two-part
			// speed cell, but reads from the match_road table.
			RoadDesc roadDesc = default(RoadDesc);
			roadDesc.ID = TableReader.GetIntFromTable(cfg_MatchRoadTableName, Index, "ID");
			roadDesc.reward = TableReader.GetIntFromTable(cfg_MatchRoadTableName, Index, "reward");
			roadDesc.sceneColor = TableReader.GetIntFromTable(cfg_MatchRoadTableName, Index, "sceneColor");
			roadDesc.diamonds = TableReader.GetIntFromTable(cfg_MatchRoadTableName, Index, "diamonds");
			roadDesc.carreward = TableReader.GetIntFromTable(cfg_MatchRoadTableName, Index, "carreward");
			roadDesc.speedmax = TableReader.GetSingleFromTable(cfg_MatchRoadTableName, Index, "speedmax");

			roadDesc.weatherID = TableReader.GetIntFromTable(cfg_MatchRoadTableName, Index, cfg_WeatherTableName);

			roadDesc.style = TableReader.GetIntFromTable(cfg_MatchRoadTableName, Index, "style");
			roadDesc.blocks = new List<int>();
			for (var i = 1; i < 100; ++i)
			{
				var cell = string.Format("block{0}", i);
				var gridIDStr = TableReader.GetStringFromTable(cfg_MatchRoadTableName, Index, cell);
				if (gridIDStr != string.Empty && gridIDStr != "undefined")
				{
					roadDesc.blocks.Add(int.Parse(gridIDStr));
				}
			}
			roadDesc.szSpeedAddPercent = TableReader.GetStringFromTable(cfg_MatchRoadTableName, Index, "AISpeedAddPercent");
			String[] AISpeedAddPercent = roadDesc.szSpeedAddPercent.Split(',');
			roadDesc.speedAddPercent = float.Parse(AISpeedAddPercent[0], CultureInfo.InvariantCulture);
			roadDesc.speedSubPercent = float.Parse(AISpeedAddPercent[1], CultureInfo.InvariantCulture);
			return roadDesc;
		}

        //读无尽配置
        private EndlessDesc ReadEndlessDesc(int id)
		{
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_EndlessTableName, firstCell);
			return ReadEndlessDescByRowIndex(index);
		}
		
		//根据序号读无尽配置
		private EndlessDesc ReadEndlessDescByRowIndex(int Index)
		{
			// Starts from a new EndlessDesc before each field is set from its column.
			EndlessDesc desc=new EndlessDesc();
			desc.ID = TableReader.GetIntFromTable(cfg_EndlessTableName, Index, "id");
            desc.range = TableReader.GetIntFromTable(cfg_EndlessTableName, Index, "range");
			desc.groupLeft = TableReader.GetStringFromTable(cfg_EndlessTableName, Index, "groupLeft");
			// The raw groupLeft text is kept, and the list built from it by
			// EndlessDesc.MakeGroupList is stored beside it; groupRight is handled the same way.
			desc.groupLeftList=EndlessDesc.MakeGroupList(desc.groupLeft);
			desc.groupRight = TableReader.GetStringFromTable(cfg_EndlessTableName, Index, "groupRight");
			desc.groupRightList=EndlessDesc.MakeGroupList(desc.groupRight);
            desc.speed = TableReader.GetIntFromTable(cfg_EndlessTableName, Index, "speed");
			// speed is read as an int while addSpeed is a float.
			desc.addSpeed = TableReader.GetSingleFromTable(cfg_EndlessTableName, Index, "addSpeed");
            
            // Reads the column named "weather" into the weather field.
            desc.weather = TableReader.GetIntFromTable(cfg_EndlessTableName, Index, cfg_WeatherTableName);
            desc.sceneColor = TableReader.GetIntFromTable(cfg_EndlessTableName, Index, "sceneColor");
            return desc;
		}

		//读配置
		private ConfDesc ReadConfDesc(string id)
		{
			// Conf keys are strings, so the key goes to the first-cell search as is.
			string firstCell = id;
			var index = TableReader.GetRowIndexByFirstCell(cfg_ConfTableName, firstCell);
			return ReadConfDescByRowIndex(index);
		}

		//根据序号读配置
		private ConfDesc ReadConfDescByRowIndex(int Index)
		{
			ConfDesc desc;
			// Both key and value are read as strings.
			desc.Key = TableReader.GetStringFromTable(cfg_ConfTableName, Index, "key");
			desc.Value = TableReader.GetStringFromTable(cfg_ConfTableName, Index, "value");
			return desc;
		}

		//读载具配置
		private CarDesc ReadCarDesc(int id)
		{
			// Car ids are looked up as first-cell text.
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_CarTableName, firstCell);
			return ReadCarDescByRowIndex(index);
		}



        //读音效配置
        private SoundDesc ReadSoundDesc(int id)
        {
            // Unlike the other readers, the id is used directly as the row index, with no
            // first-cell search.
            return ReadSoundDescByRowIndex(id);
        }

        //读任务配置
        private TaskDesc ReadTaskDesc(int id)
        {
            string firstCell = id.ToString();
            var index = TableReader.GetRowIndexByFirstCell(cfg_TaskTableName, firstCell);
            return ReadTaskDescByRowIndex(index);
        }

        //读时间购买钻石配置
        private BoostPriceDesc ReadBoostPriceDesc(int id)
        {
            string firstCell = id.ToString();
            var index = TableReader.GetRowIndexByFirstCell(cfg_BoostPriceTableName, firstCell);
            return ReadBoostPriceDescByRowIndex(index);
        }
        
        //根据序号读音效配置
        private SoundDesc ReadSoundDescByRowIndex(int Index)
        {
            SoundDesc desc;
            // The Type column is cast to AudioType with no range check.
            desc.eType = (AudioType)TableReader.GetIntFromTable(cfg_SoundTableName, Index, "Type");
            desc.Name = TableReader.GetStringFromTable(cfg_SoundTableName, Index, "Name");
            desc.Debug = TableReader.GetStringFromTable(cfg_SoundTableName, Index, "Debug");

            return desc;
        }

        //根据序号读载具配置
        private CarDesc ReadCarDescByRowIndex(int Index)
		{
			// Starts from the default value; the fields are then filled one column at a time.
			CarDesc desc = default(CarDesc);
			desc.add_diamond = TableReader.GetIntFromTable(cfg_CarTableName, Index, "add_diamond");
			desc.add_gold = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "add_gold");
			desc.buy_diamond = TableReader.GetIntFromTable(cfg_CarTableName, Index, "buy_diamond");
			desc.buy_gold = TableReader.GetDecimalFromTable(cfg_CarTableName, Index, "buy_gold");
			desc.diamond = TableReader.GetIntFromTable(cfg_CarTableName, Index, "diamond");
			desc.displayname = TableReader.GetStringFromTable(cfg_CarTableName, Index, "displayname");
			desc.gold = TableReader.GetDecimalFromTable(cfg_CarTableName, Index, "gold");
			desc.gold_interval = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "gold_interval");
			desc.icon = TableReader.GetIntFromTable(cfg_CarTableName, Index, "icon");
			desc.ID = TableReader.GetIntFromTable(cfg_CarTableName, Index, "id");
			desc.level = TableReader.GetIntFromTable(cfg_CarTableName, Index, "level");
			desc.loadScene = TableReader.GetIntFromTable(cfg_CarTableName, Index, "loadScene");
			desc.model = TableReader.GetStringFromTable(cfg_CarTableName, Index, "model");
			// The name field is read from the column spelled "neme".
			desc.name = TableReader.GetStringFromTable(cfg_CarTableName, Index, "neme");
			desc.output_gold = TableReader.GetDecimalFromTable(cfg_CarTableName, Index, "output_gold");
			desc.output_gold_second = TableReader.GetDecimalFromTable(cfg_CarTableName, Index, "output_gold_second");
			desc.sell_gold = TableReader.GetDecimalFromTable(cfg_CarTableName, Index, "sell_gold");
			desc.share_diamond = TableReader.GetIntFromTable(cfg_CarTableName, Index, "share_diamond");
			desc.unlock_buy_diamond_level = TableReader.GetIntFromTable(cfg_CarTableName, Index, "unlock_buy_diamond_level");
			desc.unlock_buy_gold_level = TableReader.GetIntFromTable(cfg_CarTableName, Index, "unlock_buy_gold_level");
			desc.speed = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "speed");
			desc.driftSpeed = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "driftSpeed");
			desc.driftSpeed_percentage = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "driftSpeed_percentage");
			desc.mass = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "mass");
			desc.driftTime = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "driftTime");
            
            // FlyTime and FlyScale are matched with their capitalised column names.
            desc.flyTime = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "FlyTime");
            desc.flyScale= TableReader.GetSingleFromTable(cfg_CarTableName, Index, "FlyScale");

            desc.bonusCar_level = TableReader.GetIntFromTable(cfg_CarTableName, Index, "bonusCar_level");
			desc.desccontrol = TableReader.GetStringFromTable(cfg_CarTableName, Index, "desccontrol");

			desc.control= TableReader.GetSingleFromTable(cfg_CarTableName, Index, "control");
			desc.turnFwdDuration = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "turnFwdDuration");
			desc.turnFwdAngleRate = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "turnFwdAngleRate");
			desc.turnTiltAngle = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "turnTiltAngle");
			
		    desc.merge_exp = TableReader.GetIntFromTable(cfg_CarTableName, Index, "merge_exp");
		    desc.uiScale = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "uiScale");
			desc.mapScale = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "mapScale");
			desc.acc_speed = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "acc_speed");
			// The table stores acceleration a thousand times larger than the value used: a cell of
			// 500 becomes 0.5.
			desc.acc_speed *= 0.001f;
			desc.add_speed = TableReader.GetSingleFromTable(cfg_CarTableName, Index, "add_speed");
			return desc;
		}

        //读任务配置
        private TaskDesc ReadTaskDescByRowIndex(int Index)
        {
            TaskDesc desc;
            // The ID and task_id columns are read into separate fields; the task lookup compares
            // ID.
            desc.ID = TableReader.GetIntFromTable(cfg_TaskTableName, Index, "ID");
            desc.task_id = TableReader.GetIntFromTable(cfg_TaskTableName, Index, "task_id");
            desc.task_type = TableReader.GetIntFromTable(cfg_TaskTableName, Index, "task_type");
            desc.task_subtype = TableReader.GetIntFromTable(cfg_TaskTableName, Index, "task_subtype");
            desc.task_logic = TableReader.GetIntFromTable(cfg_TaskTableName, Index, "task_logic");
            desc.task_name = TableReader.GetStringFromTable(cfg_TaskTableName, Index, "task_name");
            desc.task_desc = TableReader.GetStringFromTable(cfg_TaskTableName, Index, "task_desc");
            desc.accept_level = TableReader.GetIntFromTable(cfg_TaskTableName, Index, "accept_level");
            desc.complete_condition = TableReader.GetStringFromTable(cfg_TaskTableName, Index, "complete_condition");
            desc.comm_award = TableReader.GetStringFromTable(cfg_TaskTableName, Index, "comm_award");
            desc.mission_icon = TableReader.GetStringFromTable(cfg_TaskTableName, Index, "mission_icon");
            desc.task_name_eng = TableReader.GetStringFromTable(cfg_TaskTableName, Index, "task_name_eng");
            desc.task_desc_eng = TableReader.GetStringFromTable(cfg_TaskTableName, Index, "task_desc_eng");
            return desc;
        }

        //根据序号读时间购买钻石配置
        private BoostPriceDesc ReadBoostPriceDescByRowIndex(int Index)
        {
            BoostPriceDesc desc;
            // boost_id is the key that GetBoostPriceDesc compares against.
            desc.boost_id = TableReader.GetIntFromTable(cfg_BoostPriceTableName, Index, "boost_id");
            desc.time_hour = TableReader.GetIntFromTable(cfg_BoostPriceTableName, Index, "time_hour");
            desc.diamond_price = TableReader.GetIntFromTable(cfg_BoostPriceTableName, Index, "diamond_price");
            desc.text_name = TableReader.GetStringFromTable(cfg_BoostPriceTableName, Index, "text_name");
            desc.text_desc = TableReader.GetStringFromTable(cfg_BoostPriceTableName, Index, "text_desc");
            desc.icon = TableReader.GetStringFromTable(cfg_BoostPriceTableName, Index, "icon");
            
            return desc;
        }

		//根据序号读登录天数配置
		private daysloginDesc ReaddaysloginDescByRowIndex(int Index)
		{
			daysloginDesc desc;
			// All five login day fields are ints read from columns of the same name.
			desc.day = TableReader.GetIntFromTable(cfg_daysloginTableName, Index, "day");
			desc.type = TableReader.GetIntFromTable(cfg_daysloginTableName, Index, "type");
			desc.reward = TableReader.GetIntFromTable(cfg_daysloginTableName, Index, "reward");
			desc.multiple_reward = TableReader.GetIntFromTable(cfg_daysloginTableName, Index, "multiple_reward");
			desc.extra_reward = TableReader.GetIntFromTable(cfg_daysloginTableName, Index, "extra_reward");
			return desc;
		}

		//prize
		private PrizeDesc ReadPrizeDescByRowIndex(int Index)
		{
			PrizeDesc desc;
			// The lower-case "id" column is stored in the ID field.
			desc.ID = TableReader.GetIntFromTable(cfg_prizeTableName, Index, "id");
			desc.type = TableReader.GetIntFromTable(cfg_prizeTableName, Index, "type");
			desc.num = TableReader.GetIntFromTable(cfg_prizeTableName, Index, "num");
			desc.weight = TableReader.GetIntFromTable(cfg_prizeTableName, Index, "weight");
			desc.icon = TableReader.GetStringFromTable(cfg_prizeTableName, Index, "icon");
			desc.text = TableReader.GetStringFromTable(cfg_prizeTableName, Index, "text");
			return desc;
		}
		
		//读特效配置
		private EffectDesc ReadEffectDesc(int id)
		{
			// Effect ids are looked up as first-cell text.
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_EffectTableName, firstCell);
			return ReadEffectDescByRowIndex(index);
		}
		
		//根据序号读特效配置
		private EffectDesc ReadEffectDescByRowIndex(int Index)
		{
			EffectDesc desc;
			// Only the id, Name and Debug columns are read.
			desc.id = TableReader.GetIntFromTable(cfg_EffectTableName, Index, "id");
			desc.Name = TableReader.GetStringFromTable(cfg_EffectTableName, Index, "Name");
			desc.Debug = TableReader.GetStringFromTable(cfg_EffectTableName, Index, "Debug");
			return desc;
		}

		//读天气配置
		private WeatherDesc ReadWeatherDesc(int id)
		{
			// Weather ids are looked up as first-cell text.
			string firstCell = id.ToString();
			var index = TableReader.GetRowIndexByFirstCell(cfg_WeatherTableName, firstCell);
			return ReadWeatherByRowIndex(index);
		}
        
        //根据序号读天气配置
        private WeatherDesc ReadWeatherByRowIndex(int Index)
		{
			// Starts from the default value so FogColor and the other fields have a defined value
			// before the branches below.
			WeatherDesc desc = default(WeatherDesc);
			desc.ID = TableReader.GetIntFromTable(cfg_WeatherTableName, Index, "id");
			desc.desc = TableReader.GetStringFromTable(cfg_WeatherTableName, Index, "Desc");
			desc.CameraPrefab = TableReader.GetStringFromTable(cfg_WeatherTableName, Index, "camera");
			desc.LightPrefab = TableReader.GetStringFromTable(cfg_WeatherTableName, Index, "light");
			desc.color = TableReader.GetStringFromTable(cfg_WeatherTableName, Index, "color");
			desc.intensity = TableReader.GetSingleFromTable(cfg_WeatherTableName, Index, "intensity");
			string colorRGBA = TableReader.GetStringFromTable(cfg_WeatherTableName, Index, "FogColor");
            // White is the fog colour whenever the cell holds no "#" colour.
            desc.FogColor = Color.white;
			// The "#" test runs first, so text holding both "#" and "-1" still counts as a colour.
			if (colorRGBA.Contains("#"))
			{
				desc.FogType = 1;
				// Parses HTML-style text such as "#FF8800" into FogColor.
				ColorUtility.TryParseHtmlString(colorRGBA, out desc.FogColor); 
			}
			else if (colorRGBA.Contains("-1"))
			{
				// Any text containing "-1" sets FogType to -1 and leaves the fog colour white.
				desc.FogType = -1;
			}
			else
			{
				// Any other text, empty included, gives FogType 0 with a white fog colour.
				desc.FogType = 0;
			}
			desc.FogStart = TableReader.GetSingleFromTable(cfg_WeatherTableName, Index, "FogStart");
			desc.FogEnd = TableReader.GetSingleFromTable(cfg_WeatherTableName, Index, "FogEnd");

            // These two car handling values come from the weather table's control and
            // turnFwdDuration columns.
            desc.CarControlParam = TableReader.GetSingleFromTable(cfg_WeatherTableName, Index, "control");
            desc.CarTurnFwdDuration = TableReader.GetSingleFromTable(cfg_WeatherTableName, Index, "turnFwdDuration");
			// The ambient light colour is kept as the raw text from its column.
			desc._ambientLightColor = TableReader.GetStringFromTable(cfg_WeatherTableName, Index, "ambientLightColor");
			string[] _ambientLightColors = desc._ambientLightColor.Split(',');
			
			return desc;
		}

        //读场上事件配置
        private SceneObjDesc ReadSceneObjDesc(int id)
        {
            // Scene object ids are looked up as first-cell text.
            string firstCell = id.ToString();
            var index = TableReader.GetRowIndexByFirstCell(cfg_SceneObjTableName, firstCell);
            return ReadSceneObjByRowIndex(index);
        }
        
        //根据序号读场上事件配置
        private SceneObjDesc ReadSceneObjByRowIndex(int Index)
        {
            SceneObjDesc desc = default(SceneObjDesc);
            desc.ID = TableReader.GetIntFromTable(cfg_SceneObjTableName, Index, "ID");
            desc.Name = TableReader.GetStringFromTable(cfg_SceneObjTableName, Index, "Name");
            desc.Dis = TableReader.GetSingleFromTable(cfg_SceneObjTableName, Index, "Dis");
            // The EventType column decides below how EventParam is read.
            desc.Type = TableReader.GetIntFromTable(cfg_SceneObjTableName, Index, "EventType");
            desc.szParam= TableReader.GetStringFromTable(cfg_SceneObjTableName, Index, "EventParam");
            // For any type other than SOE_Unknown the parameter text must be an integer: "12"
            // gives 12, while text that is not a number makes Convert.ToInt32 throw
            // FormatException. For SOE_Unknown the text is ignored and Param is 0.
            if (desc.Type != (int)SceneObjEventEnum.SOE_Unknown)
            {
                desc.Param = Convert.ToInt32(desc.szParam);
            }
            else
            {
                desc.Param = 0;
            }
            string szRelativePos = TableReader.GetStringFromTable(cfg_SceneObjTableName, Index, "RelativePos");
            // The cell must hold three '|'-separated numbers: "0|1.5|-2" gives x 0, y 1.5, z -2.
            // Fewer pieces throw IndexOutOfRangeException; extra pieces are ignored.
            String[] Pos = szRelativePos.Split('|');
            desc.RelativePos.x = float.Parse(Pos[0], CultureInfo.InvariantCulture);
            desc.RelativePos.y = float.Parse(Pos[1], CultureInfo.InvariantCulture);
            desc.RelativePos.z = float.Parse(Pos[2], CultureInfo.InvariantCulture);

            string szRelativeAngle = TableReader.GetStringFromTable(cfg_SceneObjTableName, Index, "RelativeAngle");
            String[] Angle = szRelativeAngle.Split('|');
            // Angles use the same three-part '|' layout as the position, parsed the same way.
            desc.RelativeAngle.x = float.Parse(Angle[0], CultureInfo.InvariantCulture);
            desc.RelativeAngle.y = float.Parse(Angle[1], CultureInfo.InvariantCulture);
            desc.RelativeAngle.z = float.Parse(Angle[2], CultureInfo.InvariantCulture);
            // Links the scene object to a grid group id.
            desc.GridGroupID = TableReader.GetIntFromTable(cfg_SceneObjTableName, Index, "GridGroupID");
            
            return desc;
        }

        //读AIlevel配置
        private CarAILevelDesc ReadCarAILevelDesc(int id)
        {
            // AI level ids are looked up as first-cell text.
            string firstCell = id.ToString();
            var index = TableReader.GetRowIndexByFirstCell(cfg_CarAILevelTableName, firstCell);
            return ReadCarAILevelByRowIndex(index);
        }
        
        //根据序号AIlevel配置
        private CarAILevelDesc ReadCarAILevelByRowIndex(int Index)
        {
            CarAILevelDesc desc = default(CarAILevelDesc);
            desc.ID = TableReader.GetIntFromTable(cfg_CarAILevelTableName, Index, "ID");
            // The RandomLevel text is kept in szRandom for BuildRandomDict to use.
            desc.szRandom = TableReader.GetStringFromTable(cfg_CarAILevelTableName, Index, "RandomLevel");
            desc.Aispeed = TableReader.GetSingleFromTable(cfg_CarAILevelTableName, Index, "Aispeed");
            // The dictionary is created before BuildRandomDict runs, so that method starts from a
            // new, empty dictionary for this row.
            desc.RandomDict = new Dictionary<int, int>();

            desc.BuildRandomDict();
            return desc;
        }

        //读载具模型配置
        private CarModelDesc ReadCarModelDesc(int id)
        {
            // Car model ids are looked up as first-cell text.
            string firstCell = id.ToString();
            var index = TableReader.GetRowIndexByFirstCell(cfg_CarModelTableName, firstCell);
            return ReadCarModelByRowIndex(index);
        }

        //根据序号读载具模型配置
        private CarModelDesc ReadCarModelByRowIndex(int Index)
        {
            CarModelDesc desc = default(CarModelDesc);
            desc.id = TableReader.GetIntFromTable(cfg_CarModelTableName, Index, "id");
            desc.modelName = TableReader.GetStringFromTable(cfg_CarModelTableName, Index, "modelName");
            desc.model = TableReader.GetStringFromTable(cfg_CarModelTableName, Index, "model");
            desc.openCondition = TableReader.GetIntFromTable(cfg_CarModelTableName, Index, "openCondition");
            desc.openValue = TableReader.GetIntFromTable(cfg_CarModelTableName, Index, "openValue");
            string attType = TableReader.GetStringFromTable(cfg_CarModelTableName, Index, "attType");
            // The raw attType cell and the '|' separator go to Util.Str2IntArray, which builds the
            // int array.
            desc.attType = Util.Str2IntArray(attType,'|');
            string attValue = TableReader.GetStringFromTable(cfg_CarModelTableName, Index, "attValue");
            // attValue is handed to Util.Str2FloatArray with the same '|' separator.
            desc.attValue = Util.Str2FloatArray(attValue,'|');
            desc.animationTime01 = TableReader.GetSingleFromTable(cfg_CarModelTableName,Index, "animationTime01");
            desc.animationTime02 = TableReader.GetSingleFromTable(cfg_CarModelTableName,Index, "animationTime02");
            desc.animationTime03 = TableReader.GetSingleFromTable(cfg_CarModelTableName, Index, "animationTime03");
            desc.hudong = TableReader.GetSingleFromTable(cfg_CarModelTableName, Index, "hudong");
            desc.hudong2 = TableReader.GetSingleFromTable(cfg_CarModelTableName, Index, "hudong2");
            desc.icon = TableReader.GetStringFromTable(cfg_CarModelTableName, Index, "icon");
            desc.iconShadow = TableReader.GetStringFromTable(cfg_CarModelTableName, Index, "iconShadow");
            desc.openDesc = TableReader.GetStringFromTable(cfg_CarModelTableName, Index, "openDesc");
            string attDesc = TableReader.GetStringFromTable(cfg_CarModelTableName, Index, "attDesc");
            // attDesc is handed to Util.Str2StringArray with the same '|' separator.
            desc.attDesc = Util.Str2StringArray(attDesc, '|');
            return desc;
        }
	}
}
