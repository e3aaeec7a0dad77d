@echo off
rem Recovery media of the notebook page (013_ucNotebook, Recovery tab): the page runs
rem   CreateRestorePEW1064.cmd <disk index> <Recovery folder>
rem (builds 9200 and later; CreateRestorePE.cmd of older builds calls it with RESTOREPE_WIN7 set), shows each
rem line of output and writes "Backup Completely!!" when the script ends. The chosen disk is cleaned and gets one
rem NTFS partition (FAT32 holds no file over 4 GB) with a copy of the volume labelled RecoveryImage and
rem the recovery environment of the first .wim under the Recovery folder, made bootable with bcdboot.
setlocal EnableExtensions
set "DISK=%~1"
rem The page passes the folder unquoted, so a path with blanks arrives in pieces: the script lies in that folder.
set "FOLDER=%~dp0"
set "FOLDER=%FOLDER:~0,-1%"
set "PARTS=%TEMP%\CreateRestorePE.txt"
if "%DISK%"=="" (echo No disk given. & exit /b 1)

set "WIM="
for /r "%FOLDER%" %%f in (*.wim) do if not defined WIM set "WIM=%%f"
if defined WIM goto found
echo No recovery image (.wim) in %FOLDER%.
exit /b 2
:found
echo Recovery image: %WIM%

echo Finding the volume labelled RecoveryImage...
> "%PARTS%" echo list volume
set "RCVOL="
for /f "tokens=2,3" %%a in ('diskpart /s "%PARTS%" ^| find "RecoveryIma"') do (set "RCVOL=%%a" & set "RC=%%b")
del "%PARTS%"
if not defined RCVOL (echo No volume labelled RecoveryImage. & exit /b 3)
set "RCLETTER="
rem diskpart shows the label in the letter's place when the volume has none (the page hides it at start).
if /i not "%RC%"=="RecoveryIma" goto prepare
call :free RC
set "RCLETTER=%RC%"
echo Giving the RecoveryImage volume the letter %RC%:
call :diskpart "select volume %RCVOL%" "assign letter=%RC%"
if errorlevel 1 goto failed

:prepare
call :free USB
echo Preparing disk %DISK% as %USB%: (all its data is erased)...
call :diskpart "select disk %DISK%" clean "convert mbr" "create partition primary" "format quick fs=ntfs label=RECOVERY" active "assign letter=%USB%"
if errorlevel 1 goto failed

echo Copying the factory backup from %RC%: to %USB%:...
robocopy %RC%:\ %USB%:\ /E /XD "System Volume Information" "$RECYCLE.BIN" /NDL /NJH /NJS /NP
if errorlevel 8 goto failed

echo Putting the recovery environment on %USB%:...
if defined RESTOREPE_WIN7 goto mount
dism /Apply-Image /ImageFile:"%WIM%" /Index:1 /ApplyDir:%USB%:\
if errorlevel 1 goto failed
echo Making %USB%: bootable...
bcdboot %USB%:\Windows /s %USB%: /f ALL
if errorlevel 1 goto failed
goto ready

:mount
rem Windows 7's dism cannot apply an image: it is mounted and copied. Its bcdboot writes the BIOS boot files only.
set "MOUNT=%TEMP%\RestorePE"
mkdir "%MOUNT%" 2>nul
dism /Mount-Wim /WimFile:"%WIM%" /Index:1 /MountDir:"%MOUNT%" /ReadOnly
if errorlevel 1 goto failed
robocopy "%MOUNT%" %USB%:\ /E /NDL /NFL /NJH /NJS /NP
set "COPIED=%errorlevel%"
dism /Unmount-Wim /MountDir:"%MOUNT%" /Discard
if %COPIED% GEQ 8 goto failed
echo Making %USB%: bootable...
bcdboot %USB%:\Windows /s %USB%:
if errorlevel 1 goto failed

:ready
set "RESULT=0"
echo The recovery media on disk %DISK% is ready.
goto done

:failed
set "RESULT=1"
echo Creating the recovery media failed.

:done
if defined RCLETTER call :diskpart "select volume %RCVOL%" "remove letter=%RCLETTER%" >nul
exit /b %RESULT%

rem The highest drive letter with nothing behind it, into the variable named by %1.
:free
set "%1="
for %%l in (Z Y X W V U T S R Q P O N M L K J I H G F E D) do if not defined %1 if not exist %%l:\ set "%1=%%l"
exit /b 0

rem Runs its arguments as the lines of a diskpart script.
:diskpart
type nul > "%PARTS%"
:line
if "%~1"=="" goto run
>> "%PARTS%" echo %~1
shift
goto line
:run
diskpart /s "%PARTS%"
set "ERR=%errorlevel%"
del "%PARTS%"
exit /b %ERR%
