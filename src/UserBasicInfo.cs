/*
 * Keeps the player's sound setting, five stage scores and five stage purchase flags in a
 * fixed-size save file, and moves them between that file and OptionManager. load reads and checks
 * the file, format writes default values, and save gathers the current values. intervalSave calls
 * save at most once per interval. Writes go to a temporary file, which is then moved over the save
 * file.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace Torrifen
{
	public class UserBasicInfo
	{
		//初期データ構造
		//	音量／１位記録／２位記録／３位記録／４位記録／５位記録／２面購入／３面購入／４面購入／５面購入／チェックサム
		//			1	 /       -1／      -1／      -1／      -1／      -1／        1／        0／        0／        0／    

		const String SAVE_FILE="/Documents/savedata.dat";	//save作成元
		const String TEMP_FILE="/Documents/temp.dat";		//save作成専用
		/// <summary>
		/// The number of slots stored in the file. This class fills only indices 0 to 10, and the
		/// remaining slots are written as they stand.
		/// </summary>
		const Int32 numOfInfo = 17;
		private Int64[] info= new Int64[numOfInfo];
		private Stopwatch stopWatch;
		private double interval = 10000;						// 10 seconds

		public UserBasicInfo() {
			//時間計測開始（一定間隔で再保存させるため）
			stopWatch = new Stopwatch ();
			stopWatch.Start ();
		}

		public void format() {
			//ゲーム一番最初の初期化時のみ
			info [ 0] = 1;	//音量
			info [ 1] = -1;	//1位記録
			info [ 2] = -1;	//2位記録
			info [ 3] = -1;	//3位記録
			info [ 4] = -1;	//4位記録
			info [ 5] = -1;	//5位記録
			info [ 6] = 1;	//2面購入
			info [ 7] = 0;	//3面購入
			info [ 8] = 0;	//4面購入
			info [ 9] = 0;	//5面購入
			info [10] = 0;
			write ();

			//情報を各マネージャーに一括挿入
			OptionManager.SetSoundVolume (info[0]==1? true : false);
			OptionManager.SetStageScore (1, (int)info [1]);
			OptionManager.SetStageScore (2, (int)info [2]);
			OptionManager.SetStageScore (3, (int)info [3]);
			OptionManager.SetStageScore (4, (int)info [4]);
			OptionManager.SetStageScore (5, (int)info [5]);
			OptionManager.SetPurchasedStage (1, info [6]==1? true : false);
			OptionManager.SetPurchasedStage (2, info [7]==1? true : false);
			OptionManager.SetPurchasedStage (3, info [8]==1? true : false);
			OptionManager.SetPurchasedStage (4, info [9]==1? true : false);
			OptionManager.SetPurchasedStage (5, info[10]==1? true : false);
		}

		public void save() {
			//各マネージャーから基本情報を取得、infoに挿入
			info [0] = OptionManager.GetSoundVolume () ? 1 : 0;
			info [1] = OptionManager.GetStageScore (1);
			info [2] = OptionManager.GetStageScore (2);
			info [3] = OptionManager.GetStageScore (3);
			info [4] = OptionManager.GetStageScore (4);
			info [5] = OptionManager.GetStageScore (5);
			info [6] = OptionManager.IsPurchasedStage (1) ? 1 : 0;
			info [7] = OptionManager.IsPurchasedStage (2) ? 1 : 0;
			info [8] = OptionManager.IsPurchasedStage (3) ? 1 : 0;
			info [9] = OptionManager.IsPurchasedStage (4) ? 1 : 0;
			info [10]= OptionManager.IsPurchasedStage (5) ? 1 : 0;

			//ファイルに書き込むbyte配列を作成、書き込み
			write ();
		}

		public void write() {
			// Seventeen eight-byte values take 136 bytes. They are followed by an 8-byte check
			// value at offset 136, for 144 bytes in all.
			Int64 saveLen = 17 * 8 + 8; 	//bytes
			Byte[] saveData = new Byte[saveLen];
			Int64 checkSum = 0;

			for (int i = 0; i < numOfInfo; i++) {
				// BlockCopy offsets count bytes, so slot i occupies bytes 8*i to 8*i+7.
				Buffer.BlockCopy (info, 8*i, saveData, 8*i, 8);
				checkSum += info [i];
			}
			// Int64.GetHashCode returns a 32-bit int, which is widened back to Int64 before it is
			// stored.
			Int64 hashValue = checkSum.GetHashCode ();
			Buffer.BlockCopy (BitConverter.GetBytes (hashValue), 0, saveData, 8*numOfInfo, 8);

			//一時ファイルに書き込む
			using (FileStream fs = File.Open (TEMP_FILE, FileMode.Create)) {
				fs.SetLength (saveLen);
				fs.Write (saveData, 0, (Int32)saveLen);
				fs.Close ();
			}

			//saveファイルを削除、書き込んだ一時ファイルをsaveに
			if (File.Exists (SAVE_FILE)) {
				File.Delete (SAVE_FILE);
			}
			File.Move (TEMP_FILE, SAVE_FILE);
		}

		public void intervalSave(){
			//ハッシュをとる分の負荷を考慮して、間隔を決めて再保存
			double intervalTime = stopWatch.ElapsedMilliseconds;
			// The stopwatch is reset before saving and restarted afterwards, so the time spent
			// saving does not count toward the next interval.
			if (intervalTime > interval) {
				stopWatch.Reset ();
				save ();
				stopWatch.Start ();
			}
		}

		public void load() {
			//一時ファイルからの読み込み？
			if (!File.Exists (SAVE_FILE) && File.Exists (TEMP_FILE)) {
				File.Move (TEMP_FILE, SAVE_FILE);
			}

			//saveファイルが存在
			if (File.Exists (SAVE_FILE)) {
				using (FileStream fs = File.Open (SAVE_FILE, FileMode.Open)) {

					//ファイルからデータの読み込み
					if (fs != null) {
						Int64 saveLen = fs.Length;
						Byte[] saveData = new Byte[saveLen];
						fs.Read (saveData, 0, (Int32)saveLen);

						Int64 checkSum = 0;
						for (int i = 0; i < numOfInfo; i++) {
							Buffer.BlockCopy (saveData, 8*i, info, 8*i, 8);
							checkSum += info [i];
						}
						Int64 counter = BitConverter.ToInt64 (saveData, 8*numOfInfo);
						fs.Close ();

						// On a mismatch the values are not passed to OptionManager, although the
						// info array already holds the file's contents.
						if (checkSum.GetHashCode () == counter) {
							//情報を各マネージャーに一括挿入
							OptionManager.SetSoundVolume (info [0] == 1 ? true : false);
							OptionManager.SetStageScore (1, (int)info [1]);
							OptionManager.SetStageScore (2, (int)info [2]);
							OptionManager.SetStageScore (3, (int)info [3]);
							OptionManager.SetStageScore (4, (int)info [4]);
							OptionManager.SetStageScore (5, (int)info [5]);
							OptionManager.SetPurchasedStage (1, info [6] == 1 ? true : false);
							OptionManager.SetPurchasedStage (2, info [7] == 1 ? true : false);
							OptionManager.SetPurchasedStage (3, info [8] == 1 ? true : false);
							OptionManager.SetPurchasedStage (4, info [9] == 1 ? true : false);
							OptionManager.SetPurchasedStage (5, info [10] == 1 ? true : false);
						}
					}
				}
			}
		}
	}
}
