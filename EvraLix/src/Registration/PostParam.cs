using System.Collections.Generic;

namespace EvraLix.Registration
{
    /// <summary>
    /// HTTPインクルード用クラス
    /// </summary>
    class PostParam
    {
        #region Variable

        /// <summary>
        /// パラメータ
        /// </summary>
        private string _paramter;

        /// <summary>
        /// パラメータ値
        /// </summary>
        private string _value;

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PostParam()
        {

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="paramter">パラメータ</param>
        /// <param name="value">パラメータ値</param>
        public PostParam(string paramter, string value)
        {
            // Assigns through the properties, so any check later added to a setter also applies
            // here. With the parameterless constructor, both values stay null until set.
            this.Paramter = paramter;
            this.Value = value;
        }

        #endregion

        #region Public Method

        /// <summary>
        /// パラメータ
        /// </summary>
        public string Paramter
        {
            get { return _paramter; }
            set { _paramter = value; }
        }

        /// <summary>
        /// データ値
        /// </summary>
        public string Value
        {
            // Stored exactly as given, with no encoding, so whoever builds the form body from this
            // pair must encode it there.
            get { return _value; }
            set { _value = value; }
        }

        #endregion

    }

    /// <summary>
    /// PostParamの行リスト
    /// </summary>
    class PostParamCollection : List<PostParam>
    {
        /// <summary>
        /// 親クラス初期化
        /// </summary>
        public PostParamCollection() : base()
        { }
    }
}
