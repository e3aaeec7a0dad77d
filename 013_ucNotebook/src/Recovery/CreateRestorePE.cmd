@echo off
rem Recovery media of the notebook page (013_ucNotebook, Recovery tab) on builds before 9200 (Windows 7): the page
rem runs CreateRestorePE.cmd <disk index> <host folder> from the host folder, where the host build lays it beside
rem GCC.exe. The work is that of Lib\GBT_Notebook\Recovery\CreateRestorePEW1064.cmd, done with Windows 7's tools.
setlocal
set "RESTOREPE_WIN7=1"
call "%~dp0Lib\GBT_Notebook\Recovery\CreateRestorePEW1064.cmd" %1
exit /b %errorlevel%
