/*
 * Builds the fixed default business scenario entity. BuildDefaultBizSenarioEntity wraps
 * CreateScenarioEntity between begin and end trace messages. CreateScenarioEntity sets every
 * property to a constant, so each call returns a new object with the same values.
 */
using System;
using UFIDA.U8.Portal.Common.Utils;
using UFIDA.U8.Portal.Framework.MainFrames;
using UFIDA.U8.Portal.Scenario.Common.Entities;
using UFIDA.U8.Portal.Scenario.Runtime;

namespace UFIDA.U8.Portal.Scenario.Common.Helpers {
    /// <summary>
    /// 场景的帮助类，提供很多方便的场景帮助方法
    /// </summary>
    public static class ScenarioHelper {

        /// <summary>
        /// 创建默认业务场景实体！
        /// </summary>
        public static ScenarioEntity BuildDefaultBizSenarioEntity() {
            DBG.DbgTrace("【BuildDefaultBizSenarioEntity】 begin 创建默认场景", new object[0]);
            ScenarioEntity scenarioEntity = CreateScenarioEntity();
            DBG.DbgTrace("【BuildDefaultBizSenarioEntity】 end 创建默认场景", new object[0]);
            return scenarioEntity;
        }

        

        
        /// <summary>
        /// 创建基本普通场景
        /// </summary>
        static ScenarioEntity CreateScenarioEntity() {
            ScenarioEntity scenarioEntity = new ScenarioEntity();
            // Replaces the GUID from the constructor with the shared
            // ScenarioMiner.EmptyScenarioID. Every entity built here is therefore Equal to every
            // other one and to any entity carrying that constant.
            scenarioEntity.ID = ScenarioMiner.EmptyScenarioID;
            scenarioEntity.Name = "空场景";
            scenarioEntity.Type = default(ScenarioType);
            scenarioEntity.ForDefaultShow = false;
            // Marks it as the business default, while ForDefaultShow stays false.
            scenarioEntity.ForDefaultBiz = true;//业务默认场景
            // A docking configuration document with no panes inside, used as the edit-time layout.
            scenarioEntity.Layout = "<?xml version=\"1.0\" encoding=\"utf-16\"?><!-- DotNetMagic, The User Interface library for .NET (www.crownwood.net) --><!-- Modifying this generated file will probably render it invalid --><DockingConfig FormatVersion=\"8\" InsideFill=\"False\" InnerMinimum=\"20, 20\" SavedAt=\"2009-04-16 15:48:10\"></DockingConfig>";//场景编辑用布局
            scenarioEntity.Description = "";//描述
            scenarioEntity.DispalyBizNav = true;
            scenarioEntity.IndentBizNav = true;
            scenarioEntity.Distributive = true;
            // The owner is a fixed user ID, not the logged-in user.
            scenarioEntity.UserId = "admin";
            scenarioEntity.ViewState = "";

            return scenarioEntity;
        }
        
       

    }
}
