/*
 * Extends FavProduct with an output order, narrowing conditions and a nested area tree of combined
 * area, prefecture and district, and validates all of it in one IsValid call. Product.IsValid
 * first runs the base check and then its own fields. It then walks each list and calls the nested
 * IsValid down to the district level, stopping at the first false. Each nested check catches its
 * own exceptions, logs them and returns false, so a failure deep in the tree reaches the parent as
 * a plain false. Every list in the tree must be non-null, though empty lists pass.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VallaTro;
using VallaTro.AppLog;

namespace VallaTro.Models.TeldaVo
{
    /// <summary>
    /// Nested JSON shape: nm_shiborikomis holds Shiborikomis entries, and local_cds holds
    /// Shiborikomis_local entries. Their ken_cds hold Shiborikomis_ken, whose district_cds hold
    /// Shiborikomis_district.
    /// </summary>
    public class Product : FavProduct
    {
        #region "定数"
        /// <summary>
        /// seq_no最小値
        /// </summary>
        private const int seq_no_minimum = 1;
        #endregion

        /// <summary>
        /// 出力順
        /// </summary>
        [JsonProperty(PropertyName = "seq_no")]
        public int? Seq_no { get; set; }

        /// <summary>
        /// ドロップ絞り込み条件リスト
        /// </summary>
        [JsonProperty(PropertyName = "nm_shiborikomis")]
        public List<Product.Shiborikomis> Nm_shiborikomis { get; set; }

        /// <summary>
        /// ドロップ複合エリアリスト
        /// </summary>
        [JsonProperty(PropertyName = "local_cds")]
        public List<Product.Shiborikomis_local> Local_cds { get; set; }

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <returns></returns>
        public new bool IsValid()
        {
            // IsValid hides the base method with new rather than overriding it. Code that holds
            // the object as a FavProduct therefore runs only the base check and skips these rules.
            try
            {
                // Base rules run first; a base failure returns false before any Product field is
                // read.
                if (!base.IsValid())
                {
                    return false;
                }
                if (this.Seq_no != null)
                {
                    // Order starts at 1: a seq_no of 0 or below fails, and null fails too.
                    if (this.Seq_no < seq_no_minimum)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                // Nm_shiborikomis
                if (this.Nm_shiborikomis != null)
                {
                    // A null entry in the list throws on the IsValid call and is caught below as
                    // false; an empty list passes.
                    for (int i = 0; i < this.Nm_shiborikomis.Count; i++)
                    {
                        if (!this.Nm_shiborikomis[i].IsValid())
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // The conditions list is required, so an absent nm_shiborikomis key fails the
                    // product.
                    return false;
                }

                // Local_cds
                if (this.Local_cds != null)
                {
                    for (int i = 0; i < this.Local_cds.Count; i++)
                    {
                        // Each area entry runs the nested chain Shiborikomis_local,
                        // Shiborikomis_ken, Shiborikomis_district; a false from any depth fails
                        // the product.
                        if (!this.Local_cds[i].IsValid())
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // Likewise, an absent local_cds key fails the product, even though an empty
                    // list is accepted.
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Logs with the runtime type name as prefix, which is Product or a subclass of it.
                AppLog.Log.Debug(this.GetType().Name + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// One narrowing condition: a group code, a condition code and its display name, all
        /// required.
        /// </summary>
        public class Shiborikomis
        {
            #region "定数"
            /// <summary>
            /// Shiborikomi_g_cd最小値
            /// </summary>
            private const int Shiborikomi_g_cd_minimum = 1;
            /// <summary>
            /// Shiborikomi_g_cd最大値
            /// </summary>
            private const int Shiborikomi_g_cd_maximum = 999999;
            /// <summary>
            /// Ch_shiborikomi_cdの桁数
            /// </summary>
            private const int Ch_shiborikomi_cd_length = 6;
            /// <summary>
            /// Shiborikomi_nameの桁数
            /// </summary>
            private const int Shiborikomi_name_length = 255;
            #endregion

            #region "プロパティ"
            /// <summary>
            /// 絞り込みグループCD
            /// </summary>
            [JsonProperty(PropertyName = "shiborikomi_g_cd")]
            public int? Shiborikomi_g_cd { get; set; }

            /// <summary>
            /// 絞り込み条件CD
            /// </summary>
            [JsonProperty(PropertyName = "ch_shiborikomi_cd")]
            public string Ch_shiborikomi_cd { get; set; }

            /// <summary>
            /// 絞り込み条件名
            /// </summary>
            [JsonProperty(PropertyName = "shiborikomi_name")]
            public string Shiborikomi_name { get; set; }
            #endregion

            /// <summary>
            /// 入力チェック
            /// </summary>
            /// <returns></returns>
            public bool IsValid()
            {
                // Rules run in field order, and the first failure returns false without checking
                // the rest.
                try
                {
                    if (this.Shiborikomi_g_cd != null)
                    {
                        // Only the lower bound of 1 is applied, so 0 fails and any positive code
                        // passes.
                        if (this.Shiborikomi_g_cd < Shiborikomi_g_cd_minimum)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    if (this.Ch_shiborikomi_cd != null)
                    {
                        // The condition code must be exactly 6 characters: "000123" passes, while
                        // "123" and "" fail.
                        if (this.Ch_shiborikomi_cd.Length != Ch_shiborikomi_cd_length)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // The name is required but may be empty; more than 255 characters fails.
                    if (this.Shiborikomi_name == null)
                    {
                        return false;
                    }
                    if (this.Shiborikomi_name.Length > Shiborikomi_name_length)
                    {
                        return false;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // This catch logs the exception text alone, without the type-name prefix the
                    // other checks add.
                    AppLog.Log.Debug($"{ex}");
                    return false;
                }
            }
        }

        /// <summary>
        /// ドロップ複合エリアリストクラス
        /// </summary>
        public class Shiborikomis_local
        {
            #region 定数
            /// <summary>
            /// 複合エリアコードの桁数
            /// </summary>
            private const int local_cd_length = 4;
            #endregion

            #region プロパティ
            /// <summary>
            /// 複合エリアコード
            /// </summary>
            [JsonProperty(PropertyName = "local_cd")]
            public string Local_cd { get; set; }

            /// <summary>
            /// 都道府リスト
            /// </summary>
            [JsonProperty(PropertyName = "ken_cds")]
            public List<Shiborikomis_ken> Ken_cds { get; set; }
            #endregion

            /// <summary>
            /// 入力チェック
            /// </summary>
            /// <returns></returns>
            public bool IsValid()
            {
                try
                {
                    // Local_cd
                    if (this.Local_cd != null)
                    {
                        // Local_cd is optional here, unlike in Local: null passes, and only a
                        // length over 4 fails.
                        if (this.Local_cd.Length > local_cd_length)
                        {
                            return false;
                        }
                    }

                    // Ken_cds
                    if (this.Ken_cds != null)
                    {
                        // The prefecture list is required. Each entry must pass
                        // Shiborikomis_ken.IsValid, and an empty list passes.
                        for (int i = 0; i < this.Ken_cds.Count; i++)
                        {
                            if (!this.Ken_cds[i].IsValid())
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    AppLog.Log.Debug(this.GetType().Name + ex.ToString());
                    return false;
                }
            }

            /// <summary>
            /// ドロップ都道府県リスト
            /// </summary>
            public class Shiborikomis_ken
            {
                #region 定数
                /// <summary>
                /// 都道府県コード最大値
                /// </summary>
                private const int ken_cs_maximum = 99;
                /// <summary>
                /// 都道府県コード最小値
                /// </summary>
                private const int ken_cs_minimum = 0;
                #endregion

                #region プロパティ
                /// <summary>
                /// 道府県コード
                /// </summary>
                [JsonProperty(PropertyName = "ken_cd")]
                public int? Ken_cd { get; set; }

                /// <summary>
                /// ドロップ地区リスト
                /// </summary>
                [JsonProperty(PropertyName = "district_cds")]
                public List<Shiborikomis_district> District_cds { get; set; }
                #endregion

                /// <summary>
                /// 入力チェック
                /// </summary>
                /// <returns></returns>
                public bool IsValid()
                {
                    try
                    {
                        // Ken_cd
                        if (this.Ken_cd != null)
                        {
                            // Ken_cd may be null. When present, only negative values fail, so 0
                            // passes, as does any positive code.
                            if (this.Ken_cd < ken_cs_minimum)
                            {
                                return false;
                            }
                        }

                        // District_cds
                        if (this.District_cds != null)
                        {
                            // Each district is checked in order, and the first failing one fails
                            // the prefecture.
                            for (int i = 0; i < this.District_cds.Count; i++)
                            {
                                if (!this.District_cds[i].IsValid())
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // A null district list fails, the same rule the parent levels apply to
                            // their own lists.
                            return false;
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Exceptions caught here are logged and reported as false to the calling
                        // area check, which then fails too.
                        AppLog.Log.Debug(this.GetType().Name + ex.ToString());
                        return false;
                    }
                }

                /// <summary>
                /// ドロップ地区リスト
                /// </summary>
                public class Shiborikomis_district
                {
                    #region 定数
                    /// <summary>
                    /// 地区コードの桁数
                    /// </summary>
                    private const int district_cd_length = 4;
                    #endregion

                    #region プロパティ
                    /// <summary>
                    /// 地区コード
                    /// </summary>
                    [JsonProperty(PropertyName = "district_cd")]
                    public string District_cd { get; set; }
                    #endregion

                    /// <summary>
                    /// 入力チェック
                    /// </summary>
                    /// <returns></returns>
                    public bool IsValid()
                    {
                        try
                        {
                            // District_cd
                            if (this.District_cd != null)
                            {
                                // When present, the district code must be exactly 4 characters, so
                                // "" fails while null passes.
                                if (this.District_cd.Length != district_cd_length)
                                {
                                    return false;
                                }
                            }

                            // With no list to walk, this level ends the chain of nested checks.
                            return true;
                        }
                        catch (Exception ex)
                        {
                            AppLog.Log.Debug(this.GetType().Name + ex.ToString());
                            return false;
                        }
                    }
                }
            }
        }
    }
}
