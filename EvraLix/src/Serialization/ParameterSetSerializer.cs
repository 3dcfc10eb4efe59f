/*
 * Saves and restores the AllaLix parameter sets through Serializer, using one fixed file name for
 * both export and load.
 */
using System.Collections.Generic;
using EvraLix.Containers.EMU;
using EvraLix.Framework;

namespace EvraLix.Serialization
{
    public class ParameterSetSerializer
    {
        /// <summary>
        /// Both methods share this name, so changing it means LoadParameterSets no longer reads
        /// sets stored under the old name.
        /// </summary>
        private const string ParameterFileName = "emuParameters.xml";

        public static void ExportParameterSets(ICollection<AllaLix> setList)
        {
            // ここが書き出し部分
            //emuParameters.xml ファイルに出力してる
            Serializer.StoreData(setList, ParameterFileName);
        }

        public static ThreadSafeObservableCollection<AllaLix> LoadParameterSets()
        {
            // ここが読み込み部分
            //emuParameters.xml を読み込む
            return Serializer.LoadData(new ThreadSafeObservableCollection<AllaLix>(), ParameterFileName);
        }

    }
}
