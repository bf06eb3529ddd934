<?xml version="1.0" encoding="utf-8"?>
<!-- 首页栏目：信息中心的目录（Manage.DirectoryXElement）转为可选的栏目列表，每个目录一项，参数为目录ID -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/Directorys">
    <Items Title="信息中心">
      <xsl:for-each select="//Directory">
        <Item Title="{@Title}" Parameter="{@ID}" />
      </xsl:for-each>
    </Items>
  </xsl:template>
</xsl:stylesheet>
