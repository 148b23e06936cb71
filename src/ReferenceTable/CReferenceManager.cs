/*
 * Holds the reference tables in memory and answers lookups into them. Load takes a .refs file path
 * or its bytes and has CFileCompressor unpack it into named text blocks. For each block it builds
 * objects of the class named C plus the block name: rows are split on "##", columns on ";", and
 * columns are assigned to public properties by position. The built list is handed, by reflection,
 * to the public Regist method with the matching name. That method indexes the rows into a fresh
 * dictionary and swaps it into the matching field, and the Find and Get methods then read those
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace ReferenceTable
{
	/// <summary>
	/// The manager relies on naming. A block named X is loaded only if a class ReferenceTable.CX
	/// exists in this assembly and this class has a public instance method RegistX that takes
	/// List&lt;object&gt;. Renaming either side without the other makes Load skip the block or
	/// return false.
	/// </summary>
	public class CReferenceManager
	{
		/// <summary>
		/// Created on the first read of Instance and then kept in this static field. The private
		/// constructor makes Instance the only way to obtain a manager.
		/// </summary>
		private static CReferenceManager m_cInstance = null;

		public static CReferenceManager Instance
		{
			get
			{
				// The first access creates the manager and later accesses return that same object,
				// so tables registered through it are seen by every caller of Instance.
				if( m_cInstance == null )
				{
					m_cInstance = new CReferenceManager();
				}
				return m_cInstance;
			}
		}

		/// <summary>
		/// Each table field starts as an empty dictionary rather than null. A Find before any Load
		/// therefore returns null, and a Get returns an empty dictionary instead of throwing.
		/// Regist methods replace the whole dictionary object rather than editing it in place.
		/// </summary>
		private Dictionary<int, CRefAIProfileImageList> m_DicRefAIProfileImageList = new Dictionary<int, CRefAIProfileImageList>();
		private Dictionary<int, CRefAiAbility> m_DicRefAiAbility = new Dictionary<int, CRefAiAbility>();
		private Dictionary<int, CRefAiConfig> m_DicRefAiConfig = new Dictionary<int, CRefAiConfig>();
		private Dictionary<string, CRefCommonConfig> m_DicRefCommonConfig = new Dictionary<string, CRefCommonConfig>();
		private Dictionary<int, CRefDummyAIData> m_DicRefDummyAIData = new Dictionary<int, CRefDummyAIData>();
		private Dictionary<int, CRefEquip> m_DicRefEquip = new Dictionary<int, CRefEquip>();
		/// <summary>
		/// Grouped tables map one key to a list of the rows that share it, in the order the rows
		/// were parsed. The Regist methods that fill them append repeated keys instead of rejecting
		/// them.
		/// </summary>
		private Dictionary<int, List<CRefEquipLevelUpGroup>> m_DicRefEquipLevelUpGroup = new Dictionary<int, List<CRefEquipLevelUpGroup>>();
		private Dictionary<int, CRefEquipSkill> m_DicRefEquipSkill = new Dictionary<int, CRefEquipSkill>();
		private Dictionary<int, List<CRefEquipStatLevelGroup>> m_DicRefEquipStatLevelGroup = new Dictionary<int, List<CRefEquipStatLevelGroup>>();
		private Dictionary<int, CRefItemBox> m_DicRefItemBox = new Dictionary<int, CRefItemBox>();
		private Dictionary<int, CRefLeagueDivision> m_DicRefLeagueDivision = new Dictionary<int, CRefLeagueDivision>();
		private Dictionary<int, List<CRefLeagueReward>> m_DicRefLeagueReward = new Dictionary<int, List<CRefLeagueReward>>();
		private Dictionary<int, CRefLoginPopUp> m_DicRefLoginPopUp = new Dictionary<int, CRefLoginPopUp>();
		private Dictionary<int, CRefPlayerLevel> m_DicRefPlayerLevel = new Dictionary<int, CRefPlayerLevel>();
		private Dictionary<int, CRefPushInfo> m_DicRefPushInfo = new Dictionary<int, CRefPushInfo>();
		private Dictionary<string, CRefRankingConfig> m_DicRefRankingConfig = new Dictionary<string, CRefRankingConfig>();
		private Dictionary<int, CRefReward> m_DicRefReward = new Dictionary<int, CRefReward>();
		private Dictionary<int, CRefShopCurationPrice> m_DicRefShopCurationPrice = new Dictionary<int, CRefShopCurationPrice>();
		private Dictionary<int, CRefShopProduct> m_DicRefShopProduct = new Dictionary<int, CRefShopProduct>();
		private Dictionary<int, CRefShopSection> m_DicRefShopSection = new Dictionary<int, CRefShopSection>();
		private Dictionary<int, CRefShopStake3Offer> m_DicRefShopStake3Offer = new Dictionary<int, CRefShopStake3Offer>();
		private Dictionary<int, CRefShopUnlockOffer> m_DicRefShopUnlockOffer = new Dictionary<int, CRefShopUnlockOffer>();
		private Dictionary<int, CRefStage> m_DicRefStage = new Dictionary<int, CRefStage>();
		private Dictionary<int, CRefStageMap> m_DicRefStageMap = new Dictionary<int, CRefStageMap>();
		private Dictionary<int, List<CRefStageMapGroup>> m_DicRefStageMapGroup = new Dictionary<int, List<CRefStageMapGroup>>();
		private Dictionary<int, CRefStageMatchingRule> m_DicRefStageMatchingRule = new Dictionary<int, CRefStageMatchingRule>();
		private Dictionary<int, CRefTreasureChest> m_DicRefTreasureChest = new Dictionary<int, CRefTreasureChest>();
		private Dictionary<int, List<CRefTreasureChestCashGroup>> m_DicRefTreasureChestCashGroup = new Dictionary<int, List<CRefTreasureChestCashGroup>>();
		private Dictionary<int, List<CRefTreasureChestCoinGroup>> m_DicRefTreasureChestCoinGroup = new Dictionary<int, List<CRefTreasureChestCoinGroup>>();
		private Dictionary<int, List<CRefTreasureChestEquipGroup>> m_DicRefTreasureChestEquipGroup = new Dictionary<int, List<CRefTreasureChestEquipGroup>>();
		private Dictionary<int, List<CRefTreasureChestGoods>> m_DicRefTreasureChestGoods = new Dictionary<int, List<CRefTreasureChestGoods>>();
		private Dictionary<int, CRefTreasureChestStage> m_DicRefTreasureChestStage = new Dictionary<int, CRefTreasureChestStage>();
		private Dictionary<int, List<CRefTreasureChestVariationGroup>> m_DicRefTreasureChestVariationGroup = new Dictionary<int, List<CRefTreasureChestVariationGroup>>();
		private Dictionary<int, CRefVictoryTreasureChestOrder> m_DicRefVictoryTreasureChestOrder = new Dictionary<int, CRefVictoryTreasureChestOrder>();
		/// <summary>
		/// Keyed by a byte, so this table can hold at most 256 distinct entries. A key column whose
		/// text falls outside 0 to 255, such as "300", fails with an overflow exception in
		/// Convert.ChangeType before registration is reached.
		/// </summary>
		private Dictionary<byte, CRefVideoAds> m_DicRefVideoAds = new Dictionary<byte, CRefVideoAds>();

		/// <summary>
		/// Private so that instances come only from Instance.
		/// </summary>
		private CReferenceManager()
		{
		}

		/// <summary>
		/// Returns false when the extension is not .refs, when extraction fails, when a block has
		/// no matching Regist method, or when a row object is null. Conversion and reflection
		/// errors throw instead. Blocks are registered one at a time as they are parsed, so a false
		/// return partway through leaves earlier tables already replaced and later ones untouched.
		/// </summary>
		public bool Load( string strRefsFilePath )
		{
			// Path.GetExtension keeps the dot and the comparison is case-sensitive. "data.refs"
			// passes, while "data.REFS" or "data.refs.bak" returns false before the file is
			// opened.
			if( Path.GetExtension(strRefsFilePath) != ".refs" ) return false;

			Dictionary<string, string> DataStrings = new Dictionary<string, string>();
			// On success each entry holds one table: the key is the table name used for both the
			// class and the Regist method, and the value is all of that table's rows in one
			// string.
			if( CFileCompressor.ExtractToDataStrings(strRefsFilePath, out DataStrings) == false) return false;

			// Dictionary enumeration order is not specified. Which tables are already swapped in
			// when a later block fails therefore depends on that order, not on the order in the
			// file.
			foreach( KeyValuePair< string, string> DataString in DataStrings )
			{
				string RefDataName = DataString.Key;
				string RefDataString = DataString.Value;

				// For a block named RefEquip this builds "ReferenceTable.CRefEquip". A block with
				// no such class in this assembly is skipped without failing the load.
				string RefClassName = string.Format( "ReferenceTable.C{0}", RefDataName );
				if( Assembly.GetExecutingAssembly().GetType( RefClassName ) == null ) continue;

				// The same block name selects the registration method, here RegistRefEquip. Unlike
				// a missing class, a missing method ends the whole Load with false.
				var RegistMethodInfo = this.GetType().GetMethod( string.Format("Regist{0}", RefDataName), BindingFlags.Instance | BindingFlags.Public ); 
				if( RegistMethodInfo == null ) return false;

				// Rows are separated by "##", so "1;Axe##2;Bow" gives the rows "1;Axe" and
				// "2;Bow". A trailing "##" yields one extra row that is an empty string.
				string[] DatasArr = Regex.Split( RefDataString, "##" );

				List<object> RefDatas = new List<object>();
				foreach( string DataArray in DatasArr )
				{
					// One new object per row. Activator.CreateInstance needs a public
					// parameterless constructor on the row class and throws if there is none.
					object RefData = Activator.CreateInstance( Type.GetType(RefClassName) );
					if( RefData == null ) return false;

					// Columns are split on ';' with no quoting or escaping. Column text cannot
					// contain a semicolon without shifting every later column one place to the
					// right.
					string[] PropertyData = DataArray.Split( ';' );

					// Columns are matched to properties only by their position in the array that
					// GetProperties returns, so the data's column order must follow that property
					// order. Adding, removing or reordering properties on a row class shifts each
					// column after the change.
					System.Reflection.PropertyInfo[] sPrInfos = RefData.GetType().GetProperties( BindingFlags.Instance | BindingFlags.Public );

					int PropertyIndex = 0;
					foreach( System.Reflection.PropertyInfo sPrInfo in sPrInfos )
					{
						// When a row has fewer columns than properties, the loop stops here and
						// the remaining properties keep their default values. Extra columns beyond
						// the property count are ignored. For a class with three properties,
						// "7;Axe" sets the first two and leaves the third at its default.
						if( PropertyIndex >= PropertyData.Length ) break;

						// Text is converted to the property type using the invariant culture. Text
						// that cannot convert, such as "" for an int, throws out of Load rather
						// than returning false.
						sPrInfo.SetValue( RefData, Convert.ChangeType(PropertyData[PropertyIndex++], sPrInfo.PropertyType, CultureInfo.InvariantCulture), null );
					}

					// Rows stay in parse order in this list, and that is the order the Regist
					// method sees them. Grouped tables keep the same order inside each group.
					RefDatas.Add( RefData );
				}

				if( RefDatas.Count <= 0 ) return false;

				// Hands the whole table to RegistX as its single argument. Load moves on to the
				// next block whatever that method returns, so a table the method rejects keeps its
				// previous dictionary.
				RegistMethodInfo.Invoke( this, new object[]{ RefDatas } );
			}

			// Reached once each extracted block has been either skipped or passed to its Regist
			// method.
			return true;
		}

		/// <summary>
		/// Uses the same parsing and registration as the path overload, starting from contents
		/// already in memory. There is no extension check here, and an empty array returns false
		/// before extraction.
		/// </summary>
		public bool Load(byte[] BytesFileData )
		{
			if( BytesFileData.Length <= 0 ) return false;

			Dictionary<string, string> DataStrings = new Dictionary<string, string>();
			// Only the extraction source differs. From here on the steps match the path overload,
			// and the two must change together if the row or column format changes.
			if( CFileCompressor.ExtractToDataStrings(BytesFileData, out DataStrings) == false) return false;
			
			foreach( KeyValuePair< string, string> DataString in DataStrings )
			{
				string RefDataName = DataString.Key;
				string RefDataString = DataString.Value;
				
				string RefClassName = string.Format( "ReferenceTable.C{0}", RefDataName );
				if( Assembly.GetExecutingAssembly().GetType( RefClassName ) == null ) continue;
				
				var RegistMethodInfo = this.GetType().GetMethod( string.Format("Regist{0}", RefDataName), BindingFlags.Instance | BindingFlags.Public ); 
				if( RegistMethodInfo == null ) return false;
				
				// Same row split on "##" as the path overload, so a trailing separator again
				// produces an empty final row.
				string[] DatasArr = Regex.Split( RefDataString, "##" );
				
				List<object> RefDatas = new List<object>();
				foreach( string DataArray in DatasArr )
				{
					// Type.GetType resolves a name without an assembly qualifier by searching the
					// calling assembly and the core library. That is the same assembly the
					// executing-assembly check above looked in.
					object RefData = Activator.CreateInstance( Type.GetType(RefClassName) );
					if( RefData == null ) return false;
					
					string[] PropertyData = DataArray.Split( ';' );
					
					// Properties are read again for each row, but the result depends only on the
					// class, so all rows of a table share one column layout.
					System.Reflection.PropertyInfo[] sPrInfos = RefData.GetType().GetProperties( BindingFlags.Instance | BindingFlags.Public );

					int PropertyIndex = 0;
					foreach( System.Reflection.PropertyInfo sPrInfo in sPrInfos )
					{
						if( PropertyIndex >= PropertyData.Length ) break;
						
						// A bool property accepts only text that Boolean.Parse takes, such as
						// "True" or "false", so a column written as "1" throws. A byte property
						// throws on text above 255.
						sPrInfo.SetValue( RefData, Convert.ChangeType(PropertyData[PropertyIndex++], sPrInfo.PropertyType, CultureInfo.InvariantCulture), null );
					}
					
					RefDatas.Add( RefData );
				}
				
				if( RefDatas.Count <= 0 ) return false;
				
				// The Regist parameter type must stay List<object>, because Invoke throws an
				// ArgumentException when the argument does not match the parameter.
				RegistMethodInfo.Invoke( this, new object[]{ RefDatas } );
			}
			
			return true;
		}

		/// <summary>
		/// Rows are checked and added to a new dictionary, and the field is replaced only after all
		/// of them pass. Rows with IDs 1, 2 and 1 make the third row return false, and the table
		/// stays as it was before the call. Null, empty or wrongly typed input also returns false
		/// without changing the table.
		/// </summary>
		public bool RegistRefAIProfileImageList( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefAIProfileImageList> DicRefAIProfileImageList = new Dictionary<int, CRefAIProfileImageList>();

			foreach( System.Object objData in listObjData )
			{
				CRefAIProfileImageList Refs = objData as CRefAIProfileImageList;
				if( Refs == null ) return false;
				if( DicRefAIProfileImageList.ContainsKey(Refs.ID) ) return false;

				DicRefAIProfileImageList.Add( Refs.ID, Refs );
			}

			m_DicRefAIProfileImageList = DicRefAIProfileImageList;

			return true;
		}

		/// <summary>
		/// Returns null for an unknown key, so callers must test the result. The key is looked up
		/// twice, once to check and once to read.
		/// </summary>
		public CRefAIProfileImageList FindRefAIProfileImageList( int Key )
		{
			if( m_DicRefAIProfileImageList.ContainsKey(Key) == false ) return null;
			
			return m_DicRefAIProfileImageList[Key];
		}

		/// <summary>
		/// Returns the live dictionary, not a copy, so changes a caller makes alter what Find
		/// returns. After a later registration the field points to a new dictionary, and a
		/// reference taken earlier keeps showing the old rows.
		/// </summary>
		public Dictionary<int, CRefAIProfileImageList> GetRefAIProfileImageLists()
		{
			return m_DicRefAIProfileImageList;
		}

		/// <summary>
		/// Keyed by AbilityID rather than ID. Two rows with the same AbilityID reject the whole
		/// table.
		/// </summary>
		public bool RegistRefAiAbility( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefAiAbility> DicRefAiAbility = new Dictionary<int, CRefAiAbility>();

			foreach( System.Object objData in listObjData )
			{
				CRefAiAbility Refs = objData as CRefAiAbility;
				if( Refs == null ) return false;
				if( DicRefAiAbility.ContainsKey(Refs.AbilityID) ) return false;

				DicRefAiAbility.Add( Refs.AbilityID, Refs );
			}

			m_DicRefAiAbility = DicRefAiAbility;

			return true;
		}

		public CRefAiAbility FindRefAiAbility( int Key )
		{
			if( m_DicRefAiAbility.ContainsKey(Key) == false ) return null;
			
			return m_DicRefAiAbility[Key];
		}

		public Dictionary<int, CRefAiAbility> GetRefAiAbilitys()
		{
			return m_DicRefAiAbility;
		}

		/// <summary>
		/// Also keyed by AbilityID. Config rows and ability rows live in separate dictionaries, so
		/// one AbilityID can appear in both tables and is looked up in each.
		/// </summary>
		public bool RegistRefAiConfig( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefAiConfig> DicRefAiConfig = new Dictionary<int, CRefAiConfig>();

			foreach( System.Object objData in listObjData )
			{
				CRefAiConfig Refs = objData as CRefAiConfig;
				if( Refs == null ) return false;
				if( DicRefAiConfig.ContainsKey(Refs.AbilityID) ) return false;

				DicRefAiConfig.Add( Refs.AbilityID, Refs );
			}

			m_DicRefAiConfig = DicRefAiConfig;

			return true;
		}

		public CRefAiConfig FindRefAiConfig( int Key )
		{
			if( m_DicRefAiConfig.ContainsKey(Key) == false ) return null;
			
			return m_DicRefAiConfig[Key];
		}

		public Dictionary<int, CRefAiConfig> GetRefAiConfigs()
		{
			return m_DicRefAiConfig;
		}

		/// <summary>
		/// Keyed by the string Name with the default comparer, so keys are case-sensitive:
		/// "MaxLevel" and "maxlevel" are different entries and can both be registered. A row whose
		/// Name was left null, for example by a row with too few columns, makes ContainsKey throw
		/// instead of returning false.
		/// </summary>
		public bool RegistRefCommonConfig( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<string, CRefCommonConfig> DicRefCommonConfig = new Dictionary<string, CRefCommonConfig>();

			foreach( System.Object objData in listObjData )
			{
				CRefCommonConfig Refs = objData as CRefCommonConfig;
				if( Refs == null ) return false;
				if( DicRefCommonConfig.ContainsKey(Refs.Name) ) return false;

				DicRefCommonConfig.Add( Refs.Name, Refs );
			}

			m_DicRefCommonConfig = DicRefCommonConfig;

			return true;
		}

		/// <summary>
		/// A null Key throws ArgumentNullException from ContainsKey rather than returning null.
		/// </summary>
		public CRefCommonConfig FindRefCommonConfig( string Key )
		{
			if( m_DicRefCommonConfig.ContainsKey(Key) == false ) return null;
			
			return m_DicRefCommonConfig[Key];
		}

		public Dictionary<string, CRefCommonConfig> GetRefCommonConfigs()
		{
			return m_DicRefCommonConfig;
		}

		public bool RegistRefDummyAIData( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefDummyAIData> DicRefDummyAIData = new Dictionary<int, CRefDummyAIData>();

			foreach( System.Object objData in listObjData )
			{
				CRefDummyAIData Refs = objData as CRefDummyAIData;
				if( Refs == null ) return false;
				if( DicRefDummyAIData.ContainsKey(Refs.ID) ) return false;

				DicRefDummyAIData.Add( Refs.ID, Refs );
			}

			m_DicRefDummyAIData = DicRefDummyAIData;

			return true;
		}

		public CRefDummyAIData FindRefDummyAIData( int Key )
		{
			if( m_DicRefDummyAIData.ContainsKey(Key) == false ) return null;
			
			return m_DicRefDummyAIData[Key];
		}

		public Dictionary<int, CRefDummyAIData> GetRefDummyAIDatas()
		{
			return m_DicRefDummyAIData;
		}

		/// <summary>
		/// Keyed by ID in the same way as the other single-row tables. Equipment level-up and stat
		/// rows are kept in separate grouped tables, not here.
		/// </summary>
		public bool RegistRefEquip( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefEquip> DicRefEquip = new Dictionary<int, CRefEquip>();

			foreach( System.Object objData in listObjData )
			{
				CRefEquip Refs = objData as CRefEquip;
				if( Refs == null ) return false;
				if( DicRefEquip.ContainsKey(Refs.ID) ) return false;

				DicRefEquip.Add( Refs.ID, Refs );
			}

			m_DicRefEquip = DicRefEquip;

			return true;
		}

		public CRefEquip FindRefEquip( int Key )
		{
			if( m_DicRefEquip.ContainsKey(Key) == false ) return null;
			
			return m_DicRefEquip[Key];
		}

		public Dictionary<int, CRefEquip> GetRefEquips()
		{
			return m_DicRefEquip;
		}

		/// <summary>
		/// Grouped registration does not check for repeated keys. Each row goes into the list for
		/// its GroupID, which is created the first time that GroupID appears. Rows with GroupIDs
		/// 10, 10 and 20 give {10: [row1, row2], 20: [row3]}. Only a null list, an empty list or a
		/// wrongly typed row returns false.
		/// </summary>
		public bool RegistRefEquipLevelUpGroup( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, List<CRefEquipLevelUpGroup>> DicRefEquipLevelUpGroup = new Dictionary<int, List<CRefEquipLevelUpGroup>>();

			foreach( System.Object objData in listObjData )
			{
				CRefEquipLevelUpGroup Refs = objData as CRefEquipLevelUpGroup;
				if( Refs == null ) return false;

				List<CRefEquipLevelUpGroup> _vListRefs = null;
				if( !DicRefEquipLevelUpGroup.TryGetValue(Refs.GroupID, out _vListRefs) )
				{
					_vListRefs = new List<CRefEquipLevelUpGroup>();
					DicRefEquipLevelUpGroup.Add( Refs.GroupID , _vListRefs );
				}
				_vListRefs.Add(Refs);
			}

			m_DicRefEquipLevelUpGroup = DicRefEquipLevelUpGroup;

			return true;
		}

		/// <summary>
		/// Returns the stored list itself, so adding or removing items through it changes the
		/// registered group. Null means no row had that GroupID.
		/// </summary>
		public List<CRefEquipLevelUpGroup> FindRefEquipLevelUpGroup( int Key )
		{
			if( m_DicRefEquipLevelUpGroup.ContainsKey(Key) == false ) return null;
			
			return m_DicRefEquipLevelUpGroup[Key];
		}

		public Dictionary<int, List<CRefEquipLevelUpGroup>> GetRefEquipLevelUpGroups()
		{
			return m_DicRefEquipLevelUpGroup;
		}

		public bool RegistRefEquipSkill( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefEquipSkill> DicRefEquipSkill = new Dictionary<int, CRefEquipSkill>();

			foreach( System.Object objData in listObjData )
			{
				CRefEquipSkill Refs = objData as CRefEquipSkill;
				if( Refs == null ) return false;
				if( DicRefEquipSkill.ContainsKey(Refs.ID) ) return false;

				DicRefEquipSkill.Add( Refs.ID, Refs );
			}

			m_DicRefEquipSkill = DicRefEquipSkill;

			return true;
		}

		public CRefEquipSkill FindRefEquipSkill( int Key )
		{
			if( m_DicRefEquipSkill.ContainsKey(Key) == false ) return null;
			
			return m_DicRefEquipSkill[Key];
		}

		public Dictionary<int, CRefEquipSkill> GetRefEquipSkills()
		{
			return m_DicRefEquipSkill;
		}

		/// <summary>
		/// Built in the same way as the level-up groups, with rows grouped by GroupID in parse
		/// order.
		/// </summary>
		public bool RegistRefEquipStatLevelGroup( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, List<CRefEquipStatLevelGroup>> DicRefEquipStatLevelGroup = new Dictionary<int, List<CRefEquipStatLevelGroup>>();

			foreach( System.Object objData in listObjData )
			{
				CRefEquipStatLevelGroup Refs = objData as CRefEquipStatLevelGroup;
				if( Refs == null ) return false;

				List<CRefEquipStatLevelGroup> _vListRefs = null;
				if( !DicRefEquipStatLevelGroup.TryGetValue(Refs.GroupID, out _vListRefs) )
				{
					_vListRefs = new List<CRefEquipStatLevelGroup>();
					DicRefEquipStatLevelGroup.Add( Refs.GroupID , _vListRefs );
				}
				_vListRefs.Add(Refs);
			}

			m_DicRefEquipStatLevelGroup = DicRefEquipStatLevelGroup;

			return true;
		}

		public List<CRefEquipStatLevelGroup> FindRefEquipStatLevelGroup( int Key )
		{
			if( m_DicRefEquipStatLevelGroup.ContainsKey(Key) == false ) return null;
			
			return m_DicRefEquipStatLevelGroup[Key];
		}

		public Dictionary<int, List<CRefEquipStatLevelGroup>> GetRefEquipStatLevelGroups()
		{
			return m_DicRefEquipStatLevelGroup;
		}

		/// <summary>
		/// Keyed by ID. A second row with an ID already seen returns false before the field is
		/// touched.
		/// </summary>
		public bool RegistRefItemBox( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefItemBox> DicRefItemBox = new Dictionary<int, CRefItemBox>();

			foreach( System.Object objData in listObjData )
			{
				CRefItemBox Refs = objData as CRefItemBox;
				if( Refs == null ) return false;
				if( DicRefItemBox.ContainsKey(Refs.ID) ) return false;

				DicRefItemBox.Add( Refs.ID, Refs );
			}

			m_DicRefItemBox = DicRefItemBox;

			return true;
		}

		public CRefItemBox FindRefItemBox( int Key )
		{
			if( m_DicRefItemBox.ContainsKey(Key) == false ) return null;
			
			return m_DicRefItemBox[Key];
		}

		public Dictionary<int, CRefItemBox> GetRefItemBoxs()
		{
			return m_DicRefItemBox;
		}

		public bool RegistRefLeagueDivision( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefLeagueDivision> DicRefLeagueDivision = new Dictionary<int, CRefLeagueDivision>();

			foreach( System.Object objData in listObjData )
			{
				CRefLeagueDivision Refs = objData as CRefLeagueDivision;
				if( Refs == null ) return false;
				if( DicRefLeagueDivision.ContainsKey(Refs.ID) ) return false;

				DicRefLeagueDivision.Add( Refs.ID, Refs );
			}

			m_DicRefLeagueDivision = DicRefLeagueDivision;

			return true;
		}

		public CRefLeagueDivision FindRefLeagueDivision( int Key )
		{
			if( m_DicRefLeagueDivision.ContainsKey(Key) == false ) return null;
			
			return m_DicRefLeagueDivision[Key];
		}

		public Dictionary<int, CRefLeagueDivision> GetRefLeagueDivisions()
		{
			return m_DicRefLeagueDivision;
		}

		/// <summary>
		/// Grouped by ID rather than GroupID. Several reward rows can share one ID and are returned
		/// together by FindRefLeagueReward.
		/// </summary>
		public bool RegistRefLeagueReward( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, List<CRefLeagueReward>> DicRefLeagueReward = new Dictionary<int, List<CRefLeagueReward>>();

			foreach( System.Object objData in listObjData )
			{
				CRefLeagueReward Refs = objData as CRefLeagueReward;
				if( Refs == null ) return false;

				List<CRefLeagueReward> _vListRefs = null;
				if( !DicRefLeagueReward.TryGetValue(Refs.ID, out _vListRefs) )
				{
					_vListRefs = new List<CRefLeagueReward>();
					DicRefLeagueReward.Add( Refs.ID , _vListRefs );
				}
				_vListRefs.Add(Refs);
			}

			m_DicRefLeagueReward = DicRefLeagueReward;

			return true;
		}

		public List<CRefLeagueReward> FindRefLeagueReward( int Key )
		{
			if( m_DicRefLeagueReward.ContainsKey(Key) == false ) return null;
			
			return m_DicRefLeagueReward[Key];
		}

		public Dictionary<int, List<CRefLeagueReward>> GetRefLeagueRewards()
		{
			return m_DicRefLeagueReward;
		}

		/// <summary>
		/// Keyed by OrderID, so each order value may appear in only one row.
		/// </summary>
		public bool RegistRefLoginPopUp( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefLoginPopUp> DicRefLoginPopUp = new Dictionary<int, CRefLoginPopUp>();

			foreach( System.Object objData in listObjData )
			{
				CRefLoginPopUp Refs = objData as CRefLoginPopUp;
				if( Refs == null ) return false;
				if( DicRefLoginPopUp.ContainsKey(Refs.OrderID) ) return false;

				DicRefLoginPopUp.Add( Refs.OrderID, Refs );
			}

			m_DicRefLoginPopUp = DicRefLoginPopUp;

			return true;
		}

		public CRefLoginPopUp FindRefLoginPopUp( int Key )
		{
			if( m_DicRefLoginPopUp.ContainsKey(Key) == false ) return null;
			
			return m_DicRefLoginPopUp[Key];
		}

		public Dictionary<int, CRefLoginPopUp> GetRefLoginPopUps()
		{
			return m_DicRefLoginPopUp;
		}

		/// <summary>
		/// Keyed by Level, so FindRefPlayerLevel takes the level number itself. A level with no
		/// row, such as one past the highest listed level, gives null.
		/// </summary>
		public bool RegistRefPlayerLevel( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefPlayerLevel> DicRefPlayerLevel = new Dictionary<int, CRefPlayerLevel>();

			foreach( System.Object objData in listObjData )
			{
				CRefPlayerLevel Refs = objData as CRefPlayerLevel;
				if( Refs == null ) return false;
				if( DicRefPlayerLevel.ContainsKey(Refs.Level) ) return false;

				DicRefPlayerLevel.Add( Refs.Level, Refs );
			}

			m_DicRefPlayerLevel = DicRefPlayerLevel;

			return true;
		}

		public CRefPlayerLevel FindRefPlayerLevel( int Key )
		{
			if( m_DicRefPlayerLevel.ContainsKey(Key) == false ) return null;
			
			return m_DicRefPlayerLevel[Key];
		}

		public Dictionary<int, CRefPlayerLevel> GetRefPlayerLevels()
		{
			return m_DicRefPlayerLevel;
		}

		/// <summary>
		/// Keyed by PushID. A repeated PushID rejects the table.
		/// </summary>
		public bool RegistRefPushInfo( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefPushInfo> DicRefPushInfo = new Dictionary<int, CRefPushInfo>();

			foreach( System.Object objData in listObjData )
			{
				CRefPushInfo Refs = objData as CRefPushInfo;
				if( Refs == null ) return false;
				if( DicRefPushInfo.ContainsKey(Refs.PushID) ) return false;

				DicRefPushInfo.Add( Refs.PushID, Refs );
			}

			m_DicRefPushInfo = DicRefPushInfo;

			return true;
		}

		public CRefPushInfo FindRefPushInfo( int Key )
		{
			if( m_DicRefPushInfo.ContainsKey(Key) == false ) return null;
			
			return m_DicRefPushInfo[Key];
		}

		public Dictionary<int, CRefPushInfo> GetRefPushInfos()
		{
			return m_DicRefPushInfo;
		}

		/// <summary>
		/// Same string-key rules as the common config table: case-sensitive Name, unique within the
		/// table.
		/// </summary>
		public bool RegistRefRankingConfig( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<string, CRefRankingConfig> DicRefRankingConfig = new Dictionary<string, CRefRankingConfig>();

			foreach( System.Object objData in listObjData )
			{
				CRefRankingConfig Refs = objData as CRefRankingConfig;
				if( Refs == null ) return false;
				if( DicRefRankingConfig.ContainsKey(Refs.Name) ) return false;

				DicRefRankingConfig.Add( Refs.Name, Refs );
			}

			m_DicRefRankingConfig = DicRefRankingConfig;

			return true;
		}

		public CRefRankingConfig FindRefRankingConfig( string Key )
		{
			if( m_DicRefRankingConfig.ContainsKey(Key) == false ) return null;
			
			return m_DicRefRankingConfig[Key];
		}

		public Dictionary<string, CRefRankingConfig> GetRefRankingConfigs()
		{
			return m_DicRefRankingConfig;
		}

		/// <summary>
		/// Keyed by ID. Other tables may refer to these rows by that same number through
		/// FindRefReward.
		/// </summary>
		public bool RegistRefReward( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefReward> DicRefReward = new Dictionary<int, CRefReward>();

			foreach( System.Object objData in listObjData )
			{
				CRefReward Refs = objData as CRefReward;
				if( Refs == null ) return false;
				if( DicRefReward.ContainsKey(Refs.ID) ) return false;

				DicRefReward.Add( Refs.ID, Refs );
			}

			m_DicRefReward = DicRefReward;

			return true;
		}

		public CRefReward FindRefReward( int Key )
		{
			if( m_DicRefReward.ContainsKey(Key) == false ) return null;
			
			return m_DicRefReward[Key];
		}

		public Dictionary<int, CRefReward> GetRefRewards()
		{
			return m_DicRefReward;
		}

		public bool RegistRefShopCurationPrice( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefShopCurationPrice> DicRefShopCurationPrice = new Dictionary<int, CRefShopCurationPrice>();

			foreach( System.Object objData in listObjData )
			{
				CRefShopCurationPrice Refs = objData as CRefShopCurationPrice;
				if( Refs == null ) return false;
				if( DicRefShopCurationPrice.ContainsKey(Refs.ID) ) return false;

				DicRefShopCurationPrice.Add( Refs.ID, Refs );
			}

			m_DicRefShopCurationPrice = DicRefShopCurationPrice;

			return true;
		}

		public CRefShopCurationPrice FindRefShopCurationPrice( int Key )
		{
			if( m_DicRefShopCurationPrice.ContainsKey(Key) == false ) return null;
			
			return m_DicRefShopCurationPrice[Key];
		}

		public Dictionary<int, CRefShopCurationPrice> GetRefShopCurationPrices()
		{
			return m_DicRefShopCurationPrice;
		}

		public bool RegistRefShopProduct( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefShopProduct> DicRefShopProduct = new Dictionary<int, CRefShopProduct>();

			foreach( System.Object objData in listObjData )
			{
				CRefShopProduct Refs = objData as CRefShopProduct;
				if( Refs == null ) return false;
				if( DicRefShopProduct.ContainsKey(Refs.ID) ) return false;

				DicRefShopProduct.Add( Refs.ID, Refs );
			}

			m_DicRefShopProduct = DicRefShopProduct;

			return true;
		}

		public CRefShopProduct FindRefShopProduct( int Key )
		{
			if( m_DicRefShopProduct.ContainsKey(Key) == false ) return null;
			
			return m_DicRefShopProduct[Key];
		}

		public Dictionary<int, CRefShopProduct> GetRefShopProducts()
		{
			return m_DicRefShopProduct;
		}

		/// <summary>
		/// Keyed by SectionID rather than ID.
		/// </summary>
		public bool RegistRefShopSection( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefShopSection> DicRefShopSection = new Dictionary<int, CRefShopSection>();

			foreach( System.Object objData in listObjData )
			{
				CRefShopSection Refs = objData as CRefShopSection;
				if( Refs == null ) return false;
				if( DicRefShopSection.ContainsKey(Refs.SectionID) ) return false;

				DicRefShopSection.Add( Refs.SectionID, Refs );
			}

			m_DicRefShopSection = DicRefShopSection;

			return true;
		}

		public CRefShopSection FindRefShopSection( int Key )
		{
			if( m_DicRefShopSection.ContainsKey(Key) == false ) return null;
			
			return m_DicRefShopSection[Key];
		}

		public Dictionary<int, CRefShopSection> GetRefShopSections()
		{
			return m_DicRefShopSection;
		}

		/// <summary>
		/// Keyed by StageID, so at most one offer row is allowed per stage.
		/// </summary>
		public bool RegistRefShopStake3Offer( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefShopStake3Offer> DicRefShopStake3Offer = new Dictionary<int, CRefShopStake3Offer>();

			foreach( System.Object objData in listObjData )
			{
				CRefShopStake3Offer Refs = objData as CRefShopStake3Offer;
				if( Refs == null ) return false;
				if( DicRefShopStake3Offer.ContainsKey(Refs.StageID) ) return false;

				DicRefShopStake3Offer.Add( Refs.StageID, Refs );
			}

			m_DicRefShopStake3Offer = DicRefShopStake3Offer;

			return true;
		}

		public CRefShopStake3Offer FindRefShopStake3Offer( int Key )
		{
			if( m_DicRefShopStake3Offer.ContainsKey(Key) == false ) return null;
			
			return m_DicRefShopStake3Offer[Key];
		}

		public Dictionary<int, CRefShopStake3Offer> GetRefShopStake3Offers()
		{
			return m_DicRefShopStake3Offer;
		}

		/// <summary>
		/// Also allows one row per StageID. This dictionary is separate from the stake offers, so
		/// one stage can have a row in both.
		/// </summary>
		public bool RegistRefShopUnlockOffer( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefShopUnlockOffer> DicRefShopUnlockOffer = new Dictionary<int, CRefShopUnlockOffer>();

			foreach( System.Object objData in listObjData )
			{
				CRefShopUnlockOffer Refs = objData as CRefShopUnlockOffer;
				if( Refs == null ) return false;
				if( DicRefShopUnlockOffer.ContainsKey(Refs.StageID) ) return false;

				DicRefShopUnlockOffer.Add( Refs.StageID, Refs );
			}

			m_DicRefShopUnlockOffer = DicRefShopUnlockOffer;

			return true;
		}

		public CRefShopUnlockOffer FindRefShopUnlockOffer( int Key )
		{
			if( m_DicRefShopUnlockOffer.ContainsKey(Key) == false ) return null;
			
			return m_DicRefShopUnlockOffer[Key];
		}

		public Dictionary<int, CRefShopUnlockOffer> GetRefShopUnlockOffers()
		{
			return m_DicRefShopUnlockOffer;
		}

		/// <summary>
		/// Keyed by ID. Stage maps, map groups and matching rules are held in their own
		/// dictionaries with their own keys.
		/// </summary>
		public bool RegistRefStage( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefStage> DicRefStage = new Dictionary<int, CRefStage>();

			foreach( System.Object objData in listObjData )
			{
				CRefStage Refs = objData as CRefStage;
				if( Refs == null ) return false;
				if( DicRefStage.ContainsKey(Refs.ID) ) return false;

				DicRefStage.Add( Refs.ID, Refs );
			}

			m_DicRefStage = DicRefStage;

			return true;
		}

		public CRefStage FindRefStage( int Key )
		{
			if( m_DicRefStage.ContainsKey(Key) == false ) return null;
			
			return m_DicRefStage[Key];
		}

		public Dictionary<int, CRefStage> GetRefStages()
		{
			return m_DicRefStage;
		}

		public bool RegistRefStageMap( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefStageMap> DicRefStageMap = new Dictionary<int, CRefStageMap>();

			foreach( System.Object objData in listObjData )
			{
				CRefStageMap Refs = objData as CRefStageMap;
				if( Refs == null ) return false;
				if( DicRefStageMap.ContainsKey(Refs.ID) ) return false;

				DicRefStageMap.Add( Refs.ID, Refs );
			}

			m_DicRefStageMap = DicRefStageMap;

			return true;
		}

		public CRefStageMap FindRefStageMap( int Key )
		{
			if( m_DicRefStageMap.ContainsKey(Key) == false ) return null;
			
			return m_DicRefStageMap[Key];
		}

		public Dictionary<int, CRefStageMap> GetRefStageMaps()
		{
			return m_DicRefStageMap;
		}

		/// <summary>
		/// Rows are grouped by GroupID, and the lists keep their rows in parse order.
		/// </summary>
		public bool RegistRefStageMapGroup( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, List<CRefStageMapGroup>> DicRefStageMapGroup = new Dictionary<int, List<CRefStageMapGroup>>();

			foreach( System.Object objData in listObjData )
			{
				CRefStageMapGroup Refs = objData as CRefStageMapGroup;
				if( Refs == null ) return false;

				List<CRefStageMapGroup> _vListRefs = null;
				if( !DicRefStageMapGroup.TryGetValue(Refs.GroupID, out _vListRefs) )
				{
					_vListRefs = new List<CRefStageMapGroup>();
					DicRefStageMapGroup.Add( Refs.GroupID , _vListRefs );
				}
				_vListRefs.Add(Refs);
			}

			m_DicRefStageMapGroup = DicRefStageMapGroup;

			return true;
		}

		public List<CRefStageMapGroup> FindRefStageMapGroup( int Key )
		{
			if( m_DicRefStageMapGroup.ContainsKey(Key) == false ) return null;
			
			return m_DicRefStageMapGroup[Key];
		}

		public Dictionary<int, List<CRefStageMapGroup>> GetRefStageMapGroups()
		{
			return m_DicRefStageMapGroup;
		}

		/// <summary>
		/// One matching rule per StageID. A second row for the same stage rejects the table.
		/// </summary>
		public bool RegistRefStageMatchingRule( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefStageMatchingRule> DicRefStageMatchingRule = new Dictionary<int, CRefStageMatchingRule>();

			foreach( System.Object objData in listObjData )
			{
				CRefStageMatchingRule Refs = objData as CRefStageMatchingRule;
				if( Refs == null ) return false;
				if( DicRefStageMatchingRule.ContainsKey(Refs.StageID) ) return false;

				DicRefStageMatchingRule.Add( Refs.StageID, Refs );
			}

			m_DicRefStageMatchingRule = DicRefStageMatchingRule;

			return true;
		}

		public CRefStageMatchingRule FindRefStageMatchingRule( int Key )
		{
			if( m_DicRefStageMatchingRule.ContainsKey(Key) == false ) return null;
			
			return m_DicRefStageMatchingRule[Key];
		}

		public Dictionary<int, CRefStageMatchingRule> GetRefStageMatchingRules()
		{
			return m_DicRefStageMatchingRule;
		}

		/// <summary>
		/// Keyed by ChestID. Duplicates are rejected like the other single-row tables.
		/// </summary>
		public bool RegistRefTreasureChest( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefTreasureChest> DicRefTreasureChest = new Dictionary<int, CRefTreasureChest>();

			foreach( System.Object objData in listObjData )
			{
				CRefTreasureChest Refs = objData as CRefTreasureChest;
				if( Refs == null ) return false;
				if( DicRefTreasureChest.ContainsKey(Refs.ChestID) ) return false;

				DicRefTreasureChest.Add( Refs.ChestID, Refs );
			}

			m_DicRefTreasureChest = DicRefTreasureChest;

			return true;
		}

		public CRefTreasureChest FindRefTreasureChest( int Key )
		{
			if( m_DicRefTreasureChest.ContainsKey(Key) == false ) return null;
			
			return m_DicRefTreasureChest[Key];
		}

		public Dictionary<int, CRefTreasureChest> GetRefTreasureChests()
		{
			return m_DicRefTreasureChest;
		}

		/// <summary>
		/// The cash, coin, equip and variation groups all collect rows by GroupID with the same
		/// append logic. Each has its own dictionary, so equal GroupIDs in different tables do not
		/// mix.
		/// </summary>
		public bool RegistRefTreasureChestCashGroup( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, List<CRefTreasureChestCashGroup>> DicRefTreasureChestCashGroup = new Dictionary<int, List<CRefTreasureChestCashGroup>>();

			foreach( System.Object objData in listObjData )
			{
				CRefTreasureChestCashGroup Refs = objData as CRefTreasureChestCashGroup;
				if( Refs == null ) return false;

				List<CRefTreasureChestCashGroup> _vListRefs = null;
				if( !DicRefTreasureChestCashGroup.TryGetValue(Refs.GroupID, out _vListRefs) )
				{
					_vListRefs = new List<CRefTreasureChestCashGroup>();
					DicRefTreasureChestCashGroup.Add( Refs.GroupID , _vListRefs );
				}
				_vListRefs.Add(Refs);
			}

			m_DicRefTreasureChestCashGroup = DicRefTreasureChestCashGroup;

			return true;
		}

		public List<CRefTreasureChestCashGroup> FindRefTreasureChestCashGroup( int Key )
		{
			if( m_DicRefTreasureChestCashGroup.ContainsKey(Key) == false ) return null;
			
			return m_DicRefTreasureChestCashGroup[Key];
		}

		public Dictionary<int, List<CRefTreasureChestCashGroup>> GetRefTreasureChestCashGroups()
		{
			return m_DicRefTreasureChestCashGroup;
		}

		public bool RegistRefTreasureChestCoinGroup( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, List<CRefTreasureChestCoinGroup>> DicRefTreasureChestCoinGroup = new Dictionary<int, List<CRefTreasureChestCoinGroup>>();

			foreach( System.Object objData in listObjData )
			{
				CRefTreasureChestCoinGroup Refs = objData as CRefTreasureChestCoinGroup;
				if( Refs == null ) return false;

				List<CRefTreasureChestCoinGroup> _vListRefs = null;
				if( !DicRefTreasureChestCoinGroup.TryGetValue(Refs.GroupID, out _vListRefs) )
				{
					_vListRefs = new List<CRefTreasureChestCoinGroup>();
					DicRefTreasureChestCoinGroup.Add( Refs.GroupID , _vListRefs );
				}
				_vListRefs.Add(Refs);
			}

			m_DicRefTreasureChestCoinGroup = DicRefTreasureChestCoinGroup;

			return true;
		}

		public List<CRefTreasureChestCoinGroup> FindRefTreasureChestCoinGroup( int Key )
		{
			if( m_DicRefTreasureChestCoinGroup.ContainsKey(Key) == false ) return null;
			
			return m_DicRefTreasureChestCoinGroup[Key];
		}

		public Dictionary<int, List<CRefTreasureChestCoinGroup>> GetRefTreasureChestCoinGroups()
		{
			return m_DicRefTreasureChestCoinGroup;
		}

		public bool RegistRefTreasureChestEquipGroup( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, List<CRefTreasureChestEquipGroup>> DicRefTreasureChestEquipGroup = new Dictionary<int, List<CRefTreasureChestEquipGroup>>();

			foreach( System.Object objData in listObjData )
			{
				CRefTreasureChestEquipGroup Refs = objData as CRefTreasureChestEquipGroup;
				if( Refs == null ) return false;

				List<CRefTreasureChestEquipGroup> _vListRefs = null;
				if( !DicRefTreasureChestEquipGroup.TryGetValue(Refs.GroupID, out _vListRefs) )
				{
					_vListRefs = new List<CRefTreasureChestEquipGroup>();
					DicRefTreasureChestEquipGroup.Add( Refs.GroupID , _vListRefs );
				}
				_vListRefs.Add(Refs);
			}

			m_DicRefTreasureChestEquipGroup = DicRefTreasureChestEquipGroup;

			return true;
		}

		public List<CRefTreasureChestEquipGroup> FindRefTreasureChestEquipGroup( int Key )
		{
			if( m_DicRefTreasureChestEquipGroup.ContainsKey(Key) == false ) return null;
			
			return m_DicRefTreasureChestEquipGroup[Key];
		}

		public Dictionary<int, List<CRefTreasureChestEquipGroup>> GetRefTreasureChestEquipGroups()
		{
			return m_DicRefTreasureChestEquipGroup;
		}

		/// <summary>
		/// Grouped by StageID, unlike the chest-stage table, which allows one row per StageID. Here
		/// any number of goods rows can belong to one stage.
		/// </summary>
		public bool RegistRefTreasureChestGoods( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, List<CRefTreasureChestGoods>> DicRefTreasureChestGoods = new Dictionary<int, List<CRefTreasureChestGoods>>();

			foreach( System.Object objData in listObjData )
			{
				CRefTreasureChestGoods Refs = objData as CRefTreasureChestGoods;
				if( Refs == null ) return false;

				List<CRefTreasureChestGoods> _vListRefs = null;
				if( !DicRefTreasureChestGoods.TryGetValue(Refs.StageID, out _vListRefs) )
				{
					_vListRefs = new List<CRefTreasureChestGoods>();
					DicRefTreasureChestGoods.Add( Refs.StageID , _vListRefs );
				}
				_vListRefs.Add(Refs);
			}

			m_DicRefTreasureChestGoods = DicRefTreasureChestGoods;

			return true;
		}

		/// <summary>
		/// Null when no goods row names that stage.
		/// </summary>
		public List<CRefTreasureChestGoods> FindRefTreasureChestGoods( int Key )
		{
			if( m_DicRefTreasureChestGoods.ContainsKey(Key) == false ) return null;
			
			return m_DicRefTreasureChestGoods[Key];
		}

		public Dictionary<int, List<CRefTreasureChestGoods>> GetRefTreasureChestGoodss()
		{
			return m_DicRefTreasureChestGoods;
		}

		/// <summary>
		/// One row per StageID. A repeated stage rejects the table.
		/// </summary>
		public bool RegistRefTreasureChestStage( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefTreasureChestStage> DicRefTreasureChestStage = new Dictionary<int, CRefTreasureChestStage>();

			foreach( System.Object objData in listObjData )
			{
				CRefTreasureChestStage Refs = objData as CRefTreasureChestStage;
				if( Refs == null ) return false;
				if( DicRefTreasureChestStage.ContainsKey(Refs.StageID) ) return false;

				DicRefTreasureChestStage.Add( Refs.StageID, Refs );
			}

			m_DicRefTreasureChestStage = DicRefTreasureChestStage;

			return true;
		}

		public CRefTreasureChestStage FindRefTreasureChestStage( int Key )
		{
			if( m_DicRefTreasureChestStage.ContainsKey(Key) == false ) return null;
			
			return m_DicRefTreasureChestStage[Key];
		}

		public Dictionary<int, CRefTreasureChestStage> GetRefTreasureChestStages()
		{
			return m_DicRefTreasureChestStage;
		}

		public bool RegistRefTreasureChestVariationGroup( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, List<CRefTreasureChestVariationGroup>> DicRefTreasureChestVariationGroup = new Dictionary<int, List<CRefTreasureChestVariationGroup>>();

			foreach( System.Object objData in listObjData )
			{
				CRefTreasureChestVariationGroup Refs = objData as CRefTreasureChestVariationGroup;
				if( Refs == null ) return false;

				List<CRefTreasureChestVariationGroup> _vListRefs = null;
				if( !DicRefTreasureChestVariationGroup.TryGetValue(Refs.GroupID, out _vListRefs) )
				{
					_vListRefs = new List<CRefTreasureChestVariationGroup>();
					DicRefTreasureChestVariationGroup.Add( Refs.GroupID , _vListRefs );
				}
				_vListRefs.Add(Refs);
			}

			m_DicRefTreasureChestVariationGroup = DicRefTreasureChestVariationGroup;

			return true;
		}

		public List<CRefTreasureChestVariationGroup> FindRefTreasureChestVariationGroup( int Key )
		{
			if( m_DicRefTreasureChestVariationGroup.ContainsKey(Key) == false ) return null;
			
			return m_DicRefTreasureChestVariationGroup[Key];
		}

		public Dictionary<int, List<CRefTreasureChestVariationGroup>> GetRefTreasureChestVariationGroups()
		{
			return m_DicRefTreasureChestVariationGroup;
		}

		/// <summary>
		/// Keyed by OrderID, so each position in the order appears once.
		/// </summary>
		public bool RegistRefVictoryTreasureChestOrder( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<int, CRefVictoryTreasureChestOrder> DicRefVictoryTreasureChestOrder = new Dictionary<int, CRefVictoryTreasureChestOrder>();

			foreach( System.Object objData in listObjData )
			{
				CRefVictoryTreasureChestOrder Refs = objData as CRefVictoryTreasureChestOrder;
				if( Refs == null ) return false;
				if( DicRefVictoryTreasureChestOrder.ContainsKey(Refs.OrderID) ) return false;

				DicRefVictoryTreasureChestOrder.Add( Refs.OrderID, Refs );
			}

			m_DicRefVictoryTreasureChestOrder = DicRefVictoryTreasureChestOrder;

			return true;
		}

		public CRefVictoryTreasureChestOrder FindRefVictoryTreasureChestOrder( int Key )
		{
			if( m_DicRefVictoryTreasureChestOrder.ContainsKey(Key) == false ) return null;
			
			return m_DicRefVictoryTreasureChestOrder[Key];
		}

		public Dictionary<int, CRefVictoryTreasureChestOrder> GetRefVictoryTreasureChestOrders()
		{
			return m_DicRefVictoryTreasureChestOrder;
		}

		/// <summary>
		/// Keyed by the byte RewardVideoType. A repeated type rejects the table as in the other
		/// keyed tables.
		/// </summary>
		public bool RegistRefVideoAds( List<object> listObjData )
		{
			if( listObjData == null || listObjData.Count <= 0 ) return false;

			Dictionary<byte, CRefVideoAds> DicRefVideoAds = new Dictionary<byte, CRefVideoAds>();

			foreach( System.Object objData in listObjData )
			{
				CRefVideoAds Refs = objData as CRefVideoAds;
				if( Refs == null ) return false;
				if( DicRefVideoAds.ContainsKey(Refs.RewardVideoType) ) return false;

				DicRefVideoAds.Add( Refs.RewardVideoType, Refs );
			}

			m_DicRefVideoAds = DicRefVideoAds;

			return true;
		}

		/// <summary>
		/// Takes a byte key, so an int must be cast by the caller. In an unchecked context a cast
		/// such as (byte)260 wraps to 4 and can find a different entry.
		/// </summary>
		public CRefVideoAds FindRefVideoAds( byte Key )
		{
			if( m_DicRefVideoAds.ContainsKey(Key) == false ) return null;
			
			return m_DicRefVideoAds[Key];
		}

		public Dictionary<byte, CRefVideoAds> GetRefVideoAdss()
		{
			return m_DicRefVideoAds;
		}

	}
}
