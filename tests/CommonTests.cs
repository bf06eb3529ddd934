/*
 * xUnit tests for linked nodes and their relationships, the two cryptography helpers, and workflow
 * button persistence. Step records which save hook each Update call runs, so tests can assert the
 * exact sequence of add, modify, remove and custom steps. The WfButton test runs against the test
 * database and checks the saved row through the data context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Applications.Plan;
using JALSALIA.Common;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Extensions;
using JALSALIA.Extensions.Workflow;
using Xunit;

public class CommonTests
{
    // 记录 Update() 执行了哪一步保存的节点
    class Step : LinkedNode
    {
        /// <summary>
        /// Hook names in the order Update invoked them.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        public Step() : base(Guid.NewGuid()) { }
        protected override void OnAddNew() { Calls.Add("add"); }
        protected override void OnModify() { Calls.Add("modify"); }
        protected override void OnRemove() { Calls.Add("remove"); }
        protected override void OnCustomUpdate() { Calls.Add("custom"); }
    }

    [Fact]
    public void F7_dependency_carries_trigger_point_and_delay_and_a_change_marks_it_modified()
    {
        Step a = new Step(), b = new Step();
        var parameter = new TaskRelationshipParameter(1, 3);
        Relationship r = a.Nexts.Add(b, parameter);
        // Adding to a's Nexts returns one relationship that also appears as b's only previous node
        // and becomes the parameter's owner.
        Assert.Same(r, b.Previoues.Single());
        Assert.Same(r, parameter.Owner);
        a.Update(); b.Update();
        r.SerializStatus = SerializStatusType.Created;

        // Assigning Delay is expected to leave both statuses untouched, while the FireScale change
        // below marks the relationship and the target node Modified.
        parameter.Delay = 3;
        Assert.Equal(SerializStatusType.Created, r.SerializStatus);
        Assert.Equal(SerializStatusType.SYNCED, b.SerializStatus);
        parameter.FireScale = 0.5;
        Assert.Equal(SerializStatusType.Modified, r.SerializStatus);
        Assert.Equal(SerializStatusType.Modified, b.SerializStatus);
        Assert.Equal(0.5, ((TaskRelationshipParameter)b.Previoues.Single().Parameter).FireScale);
        Assert.Equal(3, ((TaskRelationshipParameter)b.Previoues.Single().Parameter).Delay);

        // Removing from b's side also empties a's Nexts and marks a Modified.
        Assert.True(b.Previoues.Remove(r));
        Assert.Equal(0, a.Nexts.Count);
        Assert.Equal(SerializStatusType.Modified, a.SerializStatus);
    }

    [Fact]
    public void C1_Node_update_adds_new_modifies_changed_removes_removed_and_leaves_it_synced()
    {
        Step s = new Step();
        s.Name = "a";
        Assert.Equal(SerializStatusType.NEW, s.SerializStatus);
        s.Update();
        s.Update();
        s.Name = "b";
        s.Update();
        // Adding a member to a list owned by s is enough to mark s Modified.
        var list = new NodeList<SimpleMemberInfo>(s);
        list.Add(new SimpleMemberInfo(Guid.NewGuid().ToString()));
        Assert.Equal(SerializStatusType.Modified, s.SerializStatus);
        s.Remove();
        s.SetDirty();
        s.Update();
        // Four Update calls produce seven entries: every Update ends with custom, an unchanged
        // node gets only custom, and remove replaces the pending modify.
        Assert.Equal(new[] { "add", "custom", "custom", "modify", "custom", "remove", "custom" }, s.Calls);
        Assert.Equal(SerializStatusType.Serialized, s.SerializStatus);
    }

    [Fact]
    public void B13_Cryptography_round_trips_and_needs_the_same_key()
    {
        string key = "6f1c2a9e-3b7d-4e58-9a0c-1d2e3f405162";
        string hex = Cryptography.GetStringByByte(Convert.FromBase64String(Cryptography.Encrypto("/files/报告.doc", key)));
        Assert.Matches("^[0-9A-F]+$", hex);
        Assert.Equal("/files/报告.doc", Cryptography.Decrypto(Convert.ToBase64String(Cryptography.GetByteByString(hex)), key));
        // 同一文本每次加密都不同（随机的初始向量），换一个密钥读不出原文
        Assert.NotEqual(Cryptography.Encrypto("/files/报告.doc", key), Cryptography.Encrypto("/files/报告.doc", key));
        string other = null;
        // A wrong key may either throw on padding or return other text; both outcomes pass.
        try { other = Cryptography.Decrypto(Cryptography.Encrypto("/files/a.doc", key), "0b8e7d6c-5a4f-4321-8fed-cba987654321"); }
        catch (System.Security.Cryptography.CryptographicException) { }
        Assert.NotEqual("/files/a.doc", other);
    }

    [Fact]
    public void B13_UserKeyHelper_encrypts_hex_with_a_3DES_key()
    {
        string key = "0123456789ABCDEFFEDCBA98765432100123456789ABCDEF";
        string plain = UserKeyHelper.Str2Hex("user0001");
        Assert.Equal("7573657230303031", plain);
        byte[] cipher = UserKeyHelper.Hexstr2Array(UserKeyHelper.Encrypt3DES(plain, key));
        // 8 plaintext bytes pad to a second full block, giving 16.
        Assert.Equal(16, cipher.Length);
        // The key is 48 hex digits, i.e. 24 bytes, and decrypting independently in ECB mode
        // confirms the helper's mode and key parsing.
        var des = new System.Security.Cryptography.TripleDESCryptoServiceProvider { Key = UserKeyHelper.Hexstr2Array(key.ToLower()), Mode = System.Security.Cryptography.CipherMode.ECB };
        Assert.Equal(plain, UserKeyHelper.ByteToHexStr(des.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length)));
    }

    [Fact]
    public void C1_WfButton_is_created_saved_loaded_changed_and_removed()
    {
        TestDatabase.Start();
        WfButtonFactory factory = WfButtonFactory.Instance();
        WfButton button = factory.Create();
        button.Name = "发送";
        button.Sequence = 2;
        button.Update();
        // Evicting the instance forces the next Load to read from the database and return a new
        // object.
        factory.Items.Remove(button);

        WfButton loaded = factory.Load(button.Id.ToString());
        Assert.NotSame(button, loaded);
        Assert.Equal("发送", loaded.Name);
        Assert.Equal(2, loaded.Sequence);
        // Loading by Guid returns the instance cached by the string overload.
        Assert.Same(loaded, factory.Load(button.Id));
        loaded.Comment = "送下一步";
        Assert.Equal(SerializStatusType.Modified, loaded.SerializStatus);
        loaded.Update();
        using (Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext())
            Assert.Equal("送下一步", dc.Basic_WfButton.Single(p => p.Id == button.Id).Comment);

        loaded.Remove();
        // Remove only marks the button; Update performs the delete, after which Load returns null.
        loaded.Update();
        Assert.DoesNotContain(loaded, factory.Items);
        Assert.Null(factory.Load(button.Id));
    }
}
